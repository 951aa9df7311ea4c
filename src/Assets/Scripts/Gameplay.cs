/*
 * Runs the slingshot round: each level is generated from its number, targets scroll on one or two
 * conveyors, and taps fire pooled projectiles at them. A tap only plays the slingshot animation;
 * its "launch" Spine event flies the current projectile and starts CheckHit. CheckHit breaks at
 * most one target near a line's center, updates counters and indicators, reloads, then ends the
 * run, scores or clears the level. FixedUpdate spawns and moves targets while gameStarted is set,
 * and tapLocked blocks firing from a tap until the reload. Start must run before onStart, since
 * GenerateLevel reads the ScreenWidthUnits that Start measures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using Spine;
using TMPro;

public class Gameplay : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; a later instance leaves it unchanged.
    /// </summary>
    public static Gameplay instance;

    public SkeletonAnimation slingshot;
    public GameObject Projectile;
    /// <summary>
    /// Local Y the projectile tweens to on launch.
    /// </summary>
    public float height;
    /// <summary>
    /// Pre-game targets: slid away in onPreStart and put back in ResetGame from the positions saved
    /// in Start.
    /// </summary>
    public List<Target> StaticTargets;

    public GameObject Conveyor1, Conveyor2;
    public List<GameObject> Lines;

    public GameObject Target;

    public GameObject TargetCount;
    public GameObject TargetIndicator;
    public Image RedOverlay;
    public ParticleEffect winEffect;
    public ParticleEffect splashEffect;
    public TMP_Text PlusFive;
    /// <summary>
    /// Starting Y of the +5 text, saved so every ShowFivePlus restarts from the same height.
    /// </summary>
    private float plusFiveYPos;

    private List<Vector3> StaticTargetsPosition;
    /// <summary>
    /// One list per conveyor, indexed like conveyors and Lines.
    /// </summary>
    private List<Target>[] Targets;
    /// <summary>
    /// One indicator per normal target of the level, darkened in hit order.
    /// </summary>
    private List<Image> TargetIndicators;

    /// <summary>
    /// Ten entries: the scene projectile plus nine clones, used in turn through currentProjectile.
    /// </summary>
    private List<GameObject> projectilePool;
    private List<PointFollower> projectileFollowers;
    private int currentProjectile;

    private bool tapLocked, tapEnabled, gameStarted;
    /// <summary>
    /// Full visible camera width in world units, measured in Start.
    /// </summary>
    private float ScreenWidthUnits;

    /// <summary>
    /// Per-line level state. TargetsTotal is the number of normal targets to spawn, Targets those
    /// still to hit, Spawned those already placed. Direction is -1 or 1, or ±4 during a speed
    /// burst.
    /// </summary>
    private class LevelConveyor
    {
        public int index;
        public int TargetsTotal;
        public int Targets;
        public int Spawned;
        public int BonusTargets, BadTargets;
        public float targetSpeed;
        public float ConveyorWidth;
        public float MinSpawnDistance;
        public float CurrentSpeed;
        public int Direction = -1;
        public bool enableSpeedBursts, enableDirectionChange, enableHide;
    }

    private LevelConveyor[] conveyors;
    /// <summary>
    /// Time of the last special event; shared by both lines.
    /// </summary>
    private float lastSpecial;
    /// <summary>
    /// Extra random delay added to SpecialInterval before the next special event.
    /// </summary>
    private float SpecialRandom;
    /// <summary>
    /// Time at which a running speed burst ends.
    /// </summary>
    private float burstTurnOff;

    public void SkinUpdated()
    {
        foreach (Target t in StaticTargets)
            t.UpdateSkin(1);
    }

    /// <summary>
    /// Only strong requests vibrate; weak ones do nothing even with vibration on.
    /// </summary>
    private void Vibrate(bool strong)
    {
        if (!GameController.instance.Vibration)
            return;

        if (strong)
            Handheld.Vibrate();
    }

    /// <summary>
    /// Levels 1-3 get none; from level 4, Perlin noise at level*0.25 above 0.3 gives one bonus
    /// target.
    /// </summary>
    private int CalcBonusTargets(int level)
    {
        int ret = 0;
        if (level > 3)
        {
            float perlin = Mathf.PerlinNoise(level * 0.25f, 8f);
            ret = (perlin > 0.3f) ? 1 : 0;
        }
        return ret;
    }

    /// <summary>
    /// From level 6 the count comes from noise times five, capped at a third of the targets: 7
    /// targets allow at most 2.
    /// </summary>
    private int CalcBadTargets(int level, int _targets)
    {
        int rand = 0;
        if (level > 5)
        {
            float perlin = Mathf.PerlinNoise(level * 0.4f, 4f);
            rand = (int)System.Math.Floor(perlin * 5);
        }
        return System.Math.Min(rand, _targets / 3);
    }

    /// <summary>
    /// Seeds Random with num and takes the other choices from Perlin noise of num, so a level
    /// number yields the same parameters for a given screen width.
    /// </summary>
    private void GenerateLevel(int num)
    {
        UnityEngine.Random.InitState(num);

        //level design
        int LineCount = (Mathf.PerlinNoise(num * 0.2f, 4f) > 0.5f) ? 2 : 1;
        // Levels 1-3 always use one line.
        if (num < 4)
            LineCount = 1;

        // Picks which line is slowed when there are two.
        int RandId = Mathf.PerlinNoise((num + 20) * 0.2f, 7f) > 0.5f ? 1 : 0;

        conveyors = new LevelConveyor[LineCount];
        Targets = new List<Target>[LineCount];

        conveyors[0] = new LevelConveyor();
        Targets[0] = new List<Target>();

        conveyors[0].index = 0;
        // Speed ramps in over levels 1-5 through min(num/5, 1): level 2 uses 0.4 of the
        // noise-scaled MaxGenSpeed on top of a 0.1 base.
        conveyors[0].targetSpeed = 0.1f + Mathf.PerlinNoise(num * 0.1f, 0f) * Game.Config.MaxGenSpeed * Mathf.Min(num / 5f, 1f);
        // Below level 20 the speed is capped at SpeedLimit.
        if (num < 20 && conveyors[0].targetSpeed > Game.Config.SpeedLimit)
            conveyors[0].targetSpeed = Game.Config.SpeedLimit;
        // Gives 3 to about 15 targets; with two lines the count is cut to 70%, so 10 becomes 7.
        int targets = (int)(3 + (Mathf.PerlinNoise((num + 30) * 0.15f, 0f) * 12));
        if (LineCount == 2)
            targets = (int)(targets * 0.7f);
        conveyors[0].Targets = targets;
        conveyors[0].TargetsTotal = targets;
        conveyors[0].Spawned = 0;
        conveyors[0].BonusTargets = CalcBonusTargets(num);
        conveyors[0].BadTargets = CalcBadTargets(num, targets);
        if (LineCount == 2)
        {
            if (RandId == 0)
                conveyors[0].targetSpeed *= 0.8f;
            // Two-line levels halve the first line's bad targets, rounding down.
            conveyors[0].BadTargets /= 2;
        }
        // From level 6 one behavior is drawn, each with 25% chance, leaving 25% for none.
        if (num > 5)
        {
            float rand = UnityEngine.Random.value;
            if (rand > 0.75f)
                conveyors[0].enableDirectionChange = true;
            else if (rand > 0.5f)
                conveyors[0].enableSpeedBursts = true;
            else if (rand > 0.25f)
                conveyors[0].enableHide = true;
        }

        // One screen plus a third of a screen per target of any kind. With a 6-unit screen, 6
        // normal and 1 bonus give 6 + 7*2 = 20 units, and spacing 20/9 ≈ 2.22.
        conveyors[0].ConveyorWidth = ScreenWidthUnits + (conveyors[0].Targets + conveyors[0].BonusTargets + conveyors[0].BadTargets) * (ScreenWidthUnits / 3);
        conveyors[0].MinSpawnDistance = conveyors[0].ConveyorWidth / (conveyors[0].Targets + 3);
        if (LineCount == 2)
        {
            conveyors[0].ConveyorWidth *= 1.5f;
            conveyors[0].MinSpawnDistance *= 1.5f;
        }

        // The second conveyor is shown only for two-line levels.
        Conveyor2.SetActive(LineCount > 1);

        if (LineCount == 2)
        {
            conveyors[1] = new LevelConveyor();
            Targets[1] = new List<Target>();

            conveyors[1].index = 1;
            // Second line uses a lower base and other noise offsets, so its speed differs from the
            // first.
            conveyors[1].targetSpeed = 0.07f + Mathf.PerlinNoise((num + 15) * 0.15f, 8f) * Game.Config.MaxGenSpeed * Mathf.Min(num / 5f, 1f);
            if (num < 20 && conveyors[1].targetSpeed > Game.Config.SpeedLimit)
                conveyors[1].targetSpeed = Game.Config.SpeedLimit;
            targets = (int)(2 + (Mathf.PerlinNoise((num + 10) * 0.15f, 6f) * 12));
            if (LineCount == 2)
                targets = (int)(targets * 0.7f);
            conveyors[1].Targets = targets;
            conveyors[1].TargetsTotal = targets;
            conveyors[1].Spawned = 0;
            // Passing num-5 means the second line gets a bonus only from level 9.
            conveyors[1].BonusTargets = CalcBonusTargets(num - 5);
            conveyors[1].BadTargets = CalcBadTargets(num, targets);
            // The 0.8 factor here is overwritten by the 75% rule further down.
            if (RandId == 1)
                conveyors[1].targetSpeed *= 0.8f;
            conveyors[1].BadTargets /= 2;

            // Thresholds give 20% each per behavior and 40% for none.
            if (num > 5)
            {
                float rand = UnityEngine.Random.value;
                if (rand > 0.8f)
                    conveyors[1].enableDirectionChange = true;
                else if (rand > 0.6f)
                    conveyors[1].enableSpeedBursts = true;
                else if (rand > 0.4f)
                    conveyors[1].enableHide = true;
            }

            // Wider per target than the first line: two screens plus half a screen per target.
            conveyors[1].ConveyorWidth = ScreenWidthUnits * 2 + (conveyors[1].Targets + conveyors[1].BonusTargets + conveyors[1].BadTargets) * (ScreenWidthUnits / 2);
            conveyors[1].MinSpawnDistance = conveyors[1].ConveyorWidth / (conveyors[1].Targets + 3);
            conveyors[1].ConveyorWidth *= 1.5f;
            conveyors[1].MinSpawnDistance *= 1.5f;
        }

        // Replaces the speed set above: the line chosen by RandId runs at 75% of the other line.
        if (LineCount == 2 && RandId == 0)
            conveyors[0].targetSpeed = conveyors[1].targetSpeed * 0.75f;
        else if (LineCount == 2 && RandId == 1)
            conveyors[1].targetSpeed = conveyors[0].targetSpeed * 0.75f;

        // Restarts the special timer; the first event waits SpecialInterval plus up to
        // SpecialIntervalVarInitial.
        lastSpecial = Time.time;
        SpecialRandom = UnityEngine.Random.value * Game.Config.SpecialIntervalVarInitial;

    }

    /// <summary>
    /// Builds the ten-entry projectile pool, all hidden until loadProjectile shows one.
    /// </summary>
    void Awake()
    {
        if (instance == null)
            instance = this;

        TargetIndicators = new List<Image>();

        projectilePool = new List<GameObject>();
        projectileFollowers = new List<PointFollower>();

        projectilePool.Add(Projectile);
        projectileFollowers.Add(Projectile.GetComponent<PointFollower>());
        Projectile.SetActive(false);

        // Nine clones parented to this object make ten entries, matching the wrap in State_Event.
        for (int i = 0; i < 9; i++)
        {
            GameObject go = Instantiate(Projectile, transform);
            projectilePool.Add(go);
            projectileFollowers.Add(go.GetComponent<PointFollower>());
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Subscribes to slingshot Spine events, measures screen width and records static target
    /// positions for ResetGame.
    /// </summary>
    void Start()
    {
        slingshot.state.Event += State_Event;

        float screenHeight = 2f * Camera.main.orthographicSize;
        ScreenWidthUnits = screenHeight * Camera.main.aspect;

        StaticTargetsPosition = new List<Vector3>();
        foreach (Target t in StaticTargets)
            StaticTargetsPosition.Add(t.transform.position);
        // The first static target starts broken.
        StaticTargets[0].SetBroken();

        plusFiveYPos = PlusFive.transform.position.y;
        // The +5 text stays transparent until ShowFivePlus.
        PlusFive.color = new Color(1, 1, 1, 0);
    }

    public void onGameLoaded()
    {
        foreach (Target t in StaticTargets)
            t.UpdateSkin(1);
    }

    /// <summary>
    /// Puts the pre-game targets back and destroys level targets and indicators; needs the Targets
    /// array that GenerateLevel creates.
    /// </summary>
    public void ResetGame()
    {
        for (int i=0; i<StaticTargets.Count; i++)
        {
            StaticTargets[i].transform.position = StaticTargetsPosition[i];
            StaticTargets[i].gameObject.SetActive(true);
        }

        foreach (List<Target> list in Targets)
        {
            foreach (Target t in list)
            {
                Destroy(t.gameObject);
            }
            list.Clear();
        }

        foreach (Transform child in TargetCount.transform)
        {
            Destroy(child.gameObject);
        }
        TargetIndicators.Clear();
    }

    /// <summary>
    /// Slides every static target 1.5 screens left over 0.7 s, then deactivates them.
    /// </summary>
    public void onPreStart()
    {
        Sequence s = DOTween.Sequence();
        s.AppendInterval(0.01f);
        foreach (Target t in StaticTargets)
            s.Join(t.transform.DOMoveX(t.transform.position.x - ScreenWidthUnits * 1.5f, 0.7f).SetEase(Ease.Linear));
        s.AppendCallback(() =>
        {
            foreach (Target t in StaticTargets)
                t.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Resets level and score, enables taps, raises the slingshot, gives every pooled projectile
    /// the selected skin and starts level 1.
    /// </summary>
    public void onStart()
    {
        GameController.instance.Level = 1;
        GameController.instance.Score = 0;

        tapEnabled = true;
        slingshot.transform.DOMoveY(-16.3f, Game.Config.SlingshotAppearSpeed);

        foreach (GameObject go in projectilePool)
            go.GetComponentInChildren<SpriteRenderer>().sprite = SkinManager.instance.GetSelectedSkinImage(Game.Config.ProjectilesCategory);

        StartLevel();
    }

    /// <summary>
    /// Lowers the slingshot, stops play and taps, and clears the level.
    /// </summary>
    public void onEnd()
    {
        gameStarted = false;
        tapEnabled = false;
        slingshot.transform.DOMoveY(-35f, 0.5f);
        ResetGame();
    }

    //on screen tap by player
    public void onTap()
    {
        // Ignored unless taps are enabled, the menu is in game and no shot is pending; the
        // projectile flies later, on the launch event.
        if (!tapEnabled || MenuController.instance.GameState != MenuController.GameStateEnum.StateIngame || tapLocked)
            return;
        
        // Locked until CheckHit reloads.
        tapLocked = true;
        slingshot.AnimationState.SetAnimation(0, "animation", false);

        Sounds.instance.Shoot();
    }

    //loads projectile into snap catapult pass
    private void loadProjectile()
    {
        // Shows the next pooled projectile, which the launch event has already selected by
        // advancing currentProjectile. Its PointFollower, turned off for the flight, is turned
        // back on, and the projectile pops from scale 0 to 1.5.
        tapLocked = false;

        PointFollower projectile = projectileFollowers[currentProjectile];
        projectile.enabled = true;

        projectilePool[currentProjectile].SetActive(true);
        projectilePool[currentProjectile].transform.localScale = new Vector3(0, 0, 0);
        projectilePool[currentProjectile].transform.DOScale(1.5f, 0.2f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Generates the level, restarts play and rebuilds one indicator per normal target.
    /// </summary>
    private void StartLevel()
    {
        GenerateLevel(GameController.instance.Level);

        gameStarted = true;
        tapLocked = false;

        // Only level 1 loads here; later levels keep the projectile reloaded at the end of
        // CheckHit.
        if (GameController.instance.Level == 1)
            loadProjectile();

        foreach (Transform child in TargetCount.transform)
        {
            Destroy(child.gameObject);
        }
        TargetIndicators.Clear();

        // At level start, remaining equals total, so this makes one indicator per target.
        for (int i = 0; i < GetRemainingTargets(); i++)
        {
            var go = Instantiate(TargetIndicator, TargetCount.transform);
            TargetIndicators.Add(go.GetComponent<Image>());
        }
    }

    /// <summary>
    /// Normal targets still to hit, summed over both lines.
    /// </summary>
    private int GetRemainingTargets()
    {
        return conveyors[0].Targets + ((conveyors.Length > 1) ? conveyors[1].Targets : 0);
    }

    /// <summary>
    /// Normal targets of the level, summed over both lines.
    /// </summary>
    private int GetTotalTargets()
    {
        return conveyors[0].TargetsTotal + ((conveyors.Length > 1) ? conveyors[1].TargetsTotal : 0);
    }
    
    void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                float point = Input.GetTouch(0).position.y;
                // Only touches between the banner height and 80% of screen height fire, so the top
                // 20% and the banner strip are excluded.
                if (point < Screen.height * 0.8f && point > AdManager.instance.GetBannerHeight())
                    onTap();
            }
        }
    }

    /// <summary>
    /// Movement runs per fixed step, so speeds are per physics step.
    /// </summary>
    void FixedUpdate()
    {
        UpdateGame();
    }

    /// <summary>
    /// Does nothing while play is stopped.
    /// </summary>
    void UpdateGame()
    {
        if (!gameStarted)
            return;
        
        foreach (LevelConveyor l in conveyors)
        {
            // A line's first spawn goes near the screen edge; later ones wait for room.
            if (l.Spawned == 0)
                Spawn(l, true);
            else CheckSpawn(l);
        }
        
        for (int i = 0; i < conveyors.Length; i++)
            MoveTargets(Targets[i], conveyors[i]);
    }

    /// <summary>
    /// Moves one line's targets and handles its special events and wrapping.
    /// </summary>
    private void MoveTargets(List<Target> Targets, LevelConveyor line)
    {
        // Direction is read before the special events below, so a flip or burst affects motion
        // from the next step.
        float dir = line.Direction;
        // The timer is shared, so the first line checked after the timeout rolls the event. If
        // that line has no flip or burst, lastSpecial is not reset and the other line can take the
        // event in the same step.
        if (UnityEngine.Time.time - lastSpecial > Game.Config.SpecialInterval + SpecialRandom)
        {
            SpecialRandom = UnityEngine.Random.value * Game.Config.SpecialIntervalVar;
            
            if (line.enableDirectionChange)
            {
                line.Direction = -line.Direction;
                lastSpecial = Time.time;
            }
            else if (line.enableSpeedBursts && System.Math.Abs(line.Direction) == 1)
            {
                // A burst multiplies the direction to ±4 for one second.
                line.Direction = line.Direction * 4;
                lastSpecial = Time.time;

                burstTurnOff = Time.time + 1;
            }
        }
        // Once burstTurnOff has passed, the direction goes back to ±1.
        if (System.Math.Abs(line.Direction) > 1 && Time.time > burstTurnOff)
            line.Direction = System.Math.Sign(line.Direction);

        // CurrentSpeed moves 5% toward dir each step, so flips ramp: from -1 to 1 it passes 0
        // after about 14 steps.
        line.CurrentSpeed = Mathf.Lerp(line.CurrentSpeed, dir, 0.05f);
        foreach (Target t in Targets)
        {
            t.transform.Translate(line.CurrentSpeed * line.targetSpeed, 0, 0);

            // A target leaving one end reappears at the other only when HasSpace returns nonzero
            // there; until then it keeps drifting past the end.
            if (dir < 0 && t.transform.localPosition.x < -line.ConveyorWidth / 2
                    && HasSpace(1, line) != 0)
                t.transform.localPosition = new Vector3(line.ConveyorWidth / 2, 0, 0);
            if (dir > 0 && t.transform.localPosition.x > line.ConveyorWidth / 2
                    && HasSpace(-1, line) != 0)
                t.transform.localPosition = new Vector3(-line.ConveyorWidth / 2, 0, 0);
        }
    }

    /// <summary>
    /// Mirrors positions by side (1 is the right end, -1 the left) and finds the farthest target
    /// toward that end. Returns that distance when the gap to the end exceeds MinSpawnDistance,
    /// else 0. With width 20, spacing 2.2 and the farthest at 7, 10-7 = 3 &gt; 2.2, so it returns
    /// 7. An empty line gives 0.
    /// </summary>
    private float HasSpace(float side, LevelConveyor line)
    {
        float maxX = 0;
        if (Targets[line.index].Count > 0)
            maxX = Targets[line.index][0].transform.position.x * side;
        foreach (Target t in Targets[line.index])
        {
            if (t.transform.localPosition.x * side > maxX)
                maxX = t.transform.localPosition.x * side;
        }
        if (((line.ConveyorWidth / 2) - maxX) > line.MinSpawnDistance)
            return maxX;
        return 0;
    }

    private void CheckSpawn(LevelConveyor line)
    {
        // Stops once every normal target is placed; bonus and bad targets appear only alongside
        // normal ones.
        if (line.Spawned == line.TargetsTotal)
            return;
        
        // Spawns upstream: a line moving left (-1 or -4) checks the right end.
        float side = System.Math.Sign(-line.Direction);
        if (HasSpace(side, line) > 0)
            Spawn(line);
    }

    /// <summary>
    /// Places a new target on the upstream side, MinSpawnDistance plus up to SpawnDistanceVar
    /// beyond the farthest target.
    /// </summary>
    private void Spawn(LevelConveyor line, bool closeToEdge = false)
    {
        float x;
        if (line.Direction < 0)
            x = HasSpace(1, line) + line.MinSpawnDistance
                    + UnityEngine.Random.value * Game.Config.SpawnDistanceVar;
        else x = -HasSpace(-1, line) - line.MinSpawnDistance
                    - UnityEngine.Random.value * Game.Config.SpawnDistanceVar;

        // The first spawn goes between ScreenWidthUnits and ScreenWidthUnits + 1 from the line's
        // center.
        if (closeToEdge)
            x = ScreenWidthUnits
                    + 0.5f + UnityEngine.Random.value * 0.5f * Mathf.Sign(x);

        // The bonus chance is bonus targets left over normal targets not yet spawned: 1 with 4
        // left gives 25%. A later bad roll overrides a bonus.
        int type = 1;
        if (line.BonusTargets > 0)
        {
            float chance = ((float)line.BonusTargets) / (line.TargetsTotal - line.Spawned);
            if (UnityEngine.Random.value <= chance)
                type = 2;
        }
        if (line.BadTargets > 0)
        {
            float chance = ((float)line.BadTargets) / (line.TargetsTotal - line.Spawned);
            if (UnityEngine.Random.value <= chance)
                type = 3;
        }

        // A special first spawn is dropped, so Spawned stays 0 and UpdateGame retries the edge
        // spawn next step.
        if (type > 1 && closeToEdge)
            return;

        Target t = Instantiate(Target, Lines[line.index].transform).GetComponent<Target>();
        t.transform.localPosition = new Vector3(x, 0, 0);
        t.UpdateSkin(type);
        Targets[line.index].Add(t);

        // Only normal targets count toward Spawned; specials are extra and use up their own
        // counters.
        switch (type)
        {
            case 1:
                line.Spawned++;
                break;
            case 2:
                line.BonusTargets--;
                break;
            case 3:
                line.BadTargets--;
                break;
        }
    }

    /// <summary>
    /// Resets the +5 text to opaque at its start height and kills running tweens. It then fades out
    /// while rising 50 units over 0.7 s.
    /// </summary>
    private void ShowFivePlus()
    {
        PlusFive.color = new Color(1f, 1f, 1f, 1f);
        Vector3 pos = PlusFive.transform.position;
        pos.y = plusFiveYPos;
        PlusFive.transform.position = pos;
        PlusFive.DOKill();
        Sequence s = DOTween.Sequence();
        s.Append(PlusFive.DOColor(new Color(1f, 1f, 1f, 0f), 0.7f));
        s.Join(PlusFive.transform.DOMoveY(plusFiveYPos + 50, 0.7f));
    }
    
    private IEnumerator CheckHit(int projectileIndex)
    {
        bool bHit = false, bombHit = false;

        yield return new WaitForSeconds(0.1f);
        foreach (Target t in Targets[0])
        {
            if (t.transform.localPosition.x < 2.1f
                    && t.transform.localPosition.x > -2.1f
                    && !t.IsBroken())
            {
                t.Break();
                if (t.TargetType == 1)
                {
                    conveyors[0].Targets--;
                    bHit = true;
                    // Indicator to darken: with 10 total and 9 left after this hit the index is 0,
                    // and each hit moves one further.
                    TargetIndicators[GetTotalTargets() - 1 - GetRemainingTargets()]
                                .color = new Color(0.043f, 0.125f, 0.157f);
                }
                else if (t.TargetType == 2)
                {
                    bHit = true;
                    // A bonus pays currency and leaves Targets unchanged.
                    GameController.instance.Currency += Game.Config.BonusValue;
                    Sounds.instance.Bonus();
                    ShowFivePlus();
                }
                else
                {
                    // A bad target counts as a hit but also flags a loss.
                    bHit = true; bombHit = true;
                }

                // The projectile disappears on impact.
                projectilePool[projectileIndex].SetActive(false);

                splashEffect.RotateElement(UnityEngine.Random.value * 360);
                splashEffect.SetColor(t.SplashColor);
                // False places the splash at the first line's height.
                splashEffect.SetSecondLine(false);
                splashEffect.PlaySound(0, true);
                splashEffect.PlayEffect();

                Vibrate(false);

                break;
            }
        }

        yield return new WaitForSeconds(0.05f);
        if (!bHit && conveyors.Length > 1)
        {
            foreach (Target t in Targets[1])
            {
                if (t.transform.localPosition.x < 2.1f
                        && t.transform.localPosition.x > -2.1f
                        && !t.IsBroken())
                {
                    t.Break();
                    if (t.TargetType == 1)
                    {
                        conveyors[1].Targets--;
                        bHit = true;
                        TargetIndicators[GetTotalTargets() - 1 - GetRemainingTargets()]
                                        .color = new Color(0.043f, 0.125f, 0.157f);
                    }
                    else if (t.TargetType == 2)
                    {
                        bHit = true;
                        GameController.instance.Currency += Game.Config.BonusValue;
                        Sounds.instance.Bonus();
                        ShowFivePlus();
                    }
                    else
                    {
                        bHit = true; bombHit = true;
                    }

                    projectilePool[projectileIndex].SetActive(false);

                    splashEffect.RotateElement(UnityEngine.Random.value * 360);
                    splashEffect.SetColor(t.SplashColor);
                    // True places the splash at the second line's height.
                    splashEffect.SetSecondLine(true);
                    splashEffect.PlaySound(0, true);
                    splashEffect.PlayEffect();

                    Vibrate(false);
                    
                    break;
                }
            }
        }

        // Reloads on every outcome, which clears tapLocked; a loss sets it again just below.
        loadProjectile();


        // A miss or a bad target stops play and starts MissTarget. The shot projectile is hidden,
        // because after a miss it is still visible.
        if (!bHit || bombHit)
        {
            tapLocked = true;
            gameStarted = false;
            MissTarget();

            Vibrate(true);

            projectilePool[projectileIndex].SetActive(false);
        }
        else
        {
            // One point per hit, bonus hits included.
            GameController.instance.Score++;
        }

        // The level is cleared when neither line has normal targets left; the callback then
        // advances Level and builds the next one.
        if (GetRemainingTargets() == 0)
        {
            StartCoroutine(ClearLevel(() => {
                GameController.instance.Level++;
                StartLevel();
            }));
        }
    }

    /// <summary>
    /// Resumes spawning, movement and tapping with the current level state.
    /// </summary>
    public void ContinueGame()
    {
        tapLocked = false;
        gameStarted = true;
    }

    /// <summary>
    /// Stops play, removes all targets and indicators and hides the second conveyor.
    /// </summary>
    public void LoseGame()
    {
        tapLocked = true;
        gameStarted = false;

        DestroyTargets();
    }

    /// <summary>
    /// Plays the lose sound and flashes the red overlay to 0.45 and back over 0.3 s, then calls
    /// GameController.LoseGame. The camera shakes alongside for 0.8 s.
    /// </summary>
    private void MissTarget()
    {
        tapLocked = true;
        gameStarted = false;

        Sounds.instance.Lose();

        Sequence s = DOTween.Sequence();
        s.Append(RedOverlay.DOFade(0.45f, 0.15f).SetEase(Ease.InCubic));
        s.Append(RedOverlay.DOFade(0f, 0.15f).SetEase(Ease.OutCubic));
        s.AppendCallback(() =>
        {
            GameController.instance.LoseGame();
        });
        Camera.main.transform.DOShakePosition(0.8f, 0.5f, 20, 90, false, true);
    }

    /// <summary>
    /// Plays the win effect and waits 1.3 s, then slides targets 1.5 screens left over 0.7 s. After
    /// that it destroys everything and runs the callback.
    /// </summary>
    private IEnumerator ClearLevel(System.Action callback)
    {
        tapLocked = true;

        gameStarted = false;

        winEffect.PlayEffect();
        yield return new WaitForSeconds(1.3f);

        foreach (List<Target> l in Targets)
        {
            foreach (Target t in l)
            {
                float x = t.transform.position.x;
                // Only targets within one screen width of center are animated; the others are
                // destroyed without moving.
                if (x > -ScreenWidthUnits && x < ScreenWidthUnits)
                    t.transform.DOMoveX(t.transform.position.x - ScreenWidthUnits * 1.5f, 0.7f).SetEase(Ease.Linear);
            }
        }
        yield return new WaitForSeconds(0.7f);

        DestroyTargets();

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Removes level targets and indicators; GenerateLevel turns Conveyor2 back on for two-line
    /// levels.
    /// </summary>
    private void DestroyTargets()
    {
        foreach (List<Target> l in Targets)
        {
            foreach (Target t in l)
                Destroy(t.gameObject);
            l.Clear();
        }

        foreach (Transform child in TargetCount.transform)
        {
            Destroy(child.gameObject);
        }
        TargetIndicators.Clear();

        Conveyor2.SetActive(false);
    }

    /// <summary>
    /// On the "launch" event, turns off the current projectile's follower and tweens it up to
    /// height. It shrinks to 0.5 and spins once, then CheckHit starts for it and currentProjectile
    /// advances.
    /// </summary>
    private void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "launch")
        {
            //moving projectile in tensed catapult
            PointFollower projectile = projectileFollowers[currentProjectile];
            projectile.enabled = false;
            projectilePool[currentProjectile].transform.DOLocalMoveY(height, Game.Config.ProjectileTime).SetEase(Ease.OutCubic);
            projectilePool[currentProjectile].transform.DOScale(0.5f, Game.Config.ProjectileTime).SetEase(Ease.OutQuad);
            projectilePool[currentProjectile].transform.DOLocalRotate(new Vector3(0, 0, 360f), Game.Config.ProjectileTime, RotateMode.LocalAxisAdd).SetEase(Ease.Linear);

            StartCoroutine(CheckHit(currentProjectile));
            currentProjectile++;
            // Wraps after index 9 to match the ten-entry pool.
            if (currentProjectile > 9)
                currentProjectile = 0;
        }

    }

}

// Stand-in for the Spine runtime (Spine, Spine.Unity): SkeletonAnimation plays the named animation of its
// placeholder skeleton data (each animation's length and its events by time) and raises its events on time.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class EventData
    {
        public string Name;
    }

    public class Event
    {
        public EventData Data;
    }

    public class TrackEntry
    {
        internal string name;
        internal bool loop;
        internal float time;
    }

    // One track: a new animation replaces the playing one, whatever the track index.
    public class AnimationState
    {
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        public event TrackEntryEventDelegate Event;

        TrackEntry track;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return track = new TrackEntry { name = animationName, loop = loop };
        }

        // Raises the events passed in this step (0.1 ms early, against rounding); at its end an animation
        // starts again if it loops, else stops.
        internal void Update(Unity.SkeletonDataAsset data, float delta)
        {
            TrackEntry entry = track;
            if (entry == null)
                return;
            Unity.SkeletonDataAsset.Clip clip = data.animations[entry.name];
            float from = entry.time, to = entry.time += delta;
            bool end = to >= clip.duration - 1e-4f;
            foreach (KeyValuePair<string, float> e in clip.events)
            {
                float t = e.Value - 1e-4f;
                if ((t < to || end) && (t >= from || from == 0))
                    Event?.Invoke(entry, new Spine.Event { Data = new EventData { Name = e.Key } });
            }
            if (end && entry.loop)
                entry.time = 0;
            else if (end && track == entry)
                track = null;
        }
    }
}

namespace Spine.Unity
{
    // Placeholder skeleton data, set by the scene.
    public class SkeletonDataAsset
    {
        public class Clip
        {
            public float duration;
            public Dictionary<string, float> events = new Dictionary<string, float>();
        }

        public Dictionary<string, Clip> animations = new Dictionary<string, Clip>();
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [System.NonSerialized] public Spine.AnimationState state = new Spine.AnimationState();

        public Spine.AnimationState AnimationState { get { return state; } }

        void Update()
        {
            state.Update(skeletonDataAsset, Time.deltaTime);
        }
    }
}

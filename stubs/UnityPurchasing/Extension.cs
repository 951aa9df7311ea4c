// Stand-in for Unity IAP's UnityEngine.Purchasing.Extension.
namespace UnityEngine.Purchasing.Extension;

public interface IPurchasingModule { }

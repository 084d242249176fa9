// Stand-in for the billing SDK's pay records (GSDKUnityLib.Pay and .Pay.CheckOrder).
namespace GSDKUnityLib.Pay
{
	public class PayInfo
	{
		public string PropID { get; set; }
		public long PriceInCurrency { get; set; }
		public string PropName { get; set; }
		public string PropDesc { get; set; }
		public string UserID { get; set; }
		public string ServerID { get; set; }
		public string UserAccount { get; set; }
	}

	public enum EPayResultStatus { SUCCESS, CANCEL, FAIL }

	public class PayResultInfo
	{
		public string OrderIDStr { get; set; }
		public EPayResultStatus Status { get; set; }
	}
}

namespace GSDKUnityLib.Pay.CheckOrder
{
	public enum ECheckOrderResultStatus { Success, NotPaid }

	public class CheckOrderResultInfo
	{
		public string Order { get; set; }
		public ECheckOrderResultStatus Status { get; set; }
	}
}

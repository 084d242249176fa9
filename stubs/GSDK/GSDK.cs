// Stand-in for the channel and billing SDK (GSDKUnityLib): the channel comes from the setting GSDK_CHANNEL, and every
// pay answers unpaid. Callbacks are delivered at once, on the caller's (main) thread.
using System;
using GSDKUnityLib.Pay;
using GSDKUnityLib.Pay.CheckOrder;

namespace GSDKUnityLib
{
	public class GSDK
	{
		static readonly GSDK instance = new GSDK();
		public static GSDK Instance { get { return instance; } }

		public string GSDKChannelName { get; private set; }
		public string PackageVersionName { get { return "1.0.0"; } }
		Action<string> returnCheckOrder;

		public void Initialize(Action done = null)
		{
			GSDKChannelName = Environment.GetEnvironmentVariable("GSDK_CHANNEL") ?? "default";
			if (done != null)
				done();
		}

		public bool IsInternalNetworkPlatform()
		{
			return false;
		}

		public void SetReturnCheckOrder(Action<string> callback)
		{
			returnCheckOrder = callback;
		}

		// Opens an order, reports it for checking, and answers that it was not paid.
		public void StartPayAsync(PayInfo info, Action<PayResultInfo> callback)
		{
			string order = Guid.NewGuid().ToString("N");
			if (returnCheckOrder != null)
				returnCheckOrder(order);
			callback(new PayResultInfo { OrderIDStr = order, Status = EPayResultStatus.FAIL });
		}

		public void StartCheckOrderAsync(string order, Action<CheckOrderResultInfo> callback)
		{
			callback(new CheckOrderResultInfo { Order = order, Status = ECheckOrderResultStatus.NotPaid });
		}

		public string GetExchangeName()
		{
			return "Currency";
		}

		// The channel's currency is the price's own unit.
		public float GetExchangePrice(float price)
		{
			return price;
		}
	}

	public static class Util
	{
		public static bool IsPlatformWindows()
		{
			return OperatingSystem.IsWindows();
		}
	}
}

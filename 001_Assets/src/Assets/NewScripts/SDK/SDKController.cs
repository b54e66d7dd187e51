/*
 * Routes exit, more-games and real-money purchase requests to one of nine build variants through
 * the Android activity or a billing library. Awake stores the instance. _INIT_ then picks a
 * variant by isTno, and its _TNO_n_INIT_ binds the three events to that variant's handlers. The
 * static entry points raise those events, so Awake and then _INIT_ must run first. A purchase goes
 * from RechargeByTno to RechargeBuy, which blocks buying and raises RECHARGE_BY_TNO. The variant
 * builds an order id, reports it to GameServer and calls the activity. OnBillingResult,
 * _TNO6_CALLBACK_ or the polled GetPayCallBack then credits coins, messages the UI camera and
 * re-enables buying.
 */
using UnityEngine;
using System;
public class SDKController :Controller {
	public delegate void _FUNC_NO_PARA_();
	/// <summary>
	/// Selects the variant wired by _INIT_; _INIT_ assigns 6 before the dispatch chain, so as
	/// written the chain runs _TNO_6_INIT_.
	/// </summary>
	public static int isTno = 1;
	
	//FPSGameServer
	private GameServer _GameServer{
		// Caches GameServer.i in i on first use; while the cached value is null, the lookup
		// repeats on each access, so callers still compare it with null.
		get{ 
			if(null == i){
				i = GameServer.i;
			}
			return i;
		}
	}
	private GameServer i;
		
	
	/// <summary>
	/// Both are assigned only in _INIT_; before that, any call through jaro, ShowHelp included,
	/// throws NullReferenceException.
	/// </summary>
	private static AndroidJavaClass jarc;
	private static AndroidJavaObject jaro;

	// 付费请求回调ACTION
	public event _FUNC_NO_PARA_ EXIT_GAME_BY_TNO; // 通告SDK退出游戏
	public event _FUNC_NO_PARA_ GET_MORE_BY_TNO; // 通告SDK弹出获取更多游戏界面
	
	private static int selectedTmpl;
	/// <summary>
	/// Cleared by RechargeBuy and set back to true by OnBillingResult, _TNO6_CALLBACK_ and
	/// GetPayCallBack; _BCANBUY exposes it read-only.
	/// </summary>
	private static bool bCanBuy = true;
	public static bool _BCANBUY{
		get{ return bCanBuy;}
	}
	// 获取当前对象
	private static SDKController instance;
	/// <summary>
	/// Every static entry point dereferences this, so it is null until Awake has run on a scene
	/// object.
	/// </summary>
	private static SDKController _Instance
	{
		get{
			return instance;
		}
	}
	
	/// <summary>
	/// Saved by _TNO9_RECHARGE_ so that GetPayCallBack, run ten seconds later, can pick the coin
	/// amount for the same item.
	/// </summary>
	private int lastSellectTmpl;
	
	private void Awake()
	{
			Debug.LogError("TEST SDKCONTROLLER AWAKE");
		instance = this;
	}
	
	/// <summary>
	/// 初始化对象 ----- 根据打包不同情况进行确定
	/// </summary>
	public static void _INIT_()
	{
		isTno = 6;
		bCanBuy = true;
		// Android 端口方法调用相关
		jarc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jaro = jarc.GetStatic<AndroidJavaObject>("currentActivity");
		
		Debug.LogError("TEST\tSDKController\t_INIT_:\t" + isTno);
		// 根据不同的action 进行初始化
		if(1 == isTno)  _Instance._TNO_1_INIT_();
		else if(2 == isTno) _Instance._TNO_2_INIT_();
		else if(3 == isTno) _Instance._TNO_3_INIT_();
		else if(4 == isTno) _Instance._TNO_4_INIT_();
		else if(5 == isTno) _Instance._TNO_5_INIT_();
		else if(6 == isTno) _Instance._TNO_6_INIT_();
		else if(7 == isTno) _Instance._TNO_7_INIT_();
		else if(8 == isTno) _Instance._TNO_8_INIT_();
		else if(9 == isTno) _Instance._TNO_9_INIT_();
	}
	
	/// <summary>
	/// SDK退出的判断,修改request usr login down type
	/// </summary>
	public static void ExitGameBySDK()
	{
		Debug.LogError("TEST\t\t\tExitGameBySDK\t\t\t");
		
		// The server logout runs before the exit handler because most handlers quit the
		// application.
		if(null != _Instance._GameServer && _Instance._GameServer.online)
		{
			_Instance._GameServer.logout();
		}
		
		_Instance.EXIT_GAME_BY_TNO();
	}

	/// <summary>
	/// SDK 获取更多的判断
	/// </summary>
	public static void GetMoreBySDK()
	{
		_Instance.GET_MORE_BY_TNO();
	}

	/// <summary>
	/// In-game shop purchases through GameServer; RequestBuy passes true as the second argument to
	/// requestShopBuy, and num as the quantity.
	/// </summary>
	public static void _REQUEST_BUY(int tmpl, bool money, int num = 1)
	{
		// 进行现金购买的发送请求
		_Instance.RequestBuy (tmpl, true, num);
	}

	/// <summary>
	/// Entry point for real-money purchases; the variant handler receives the template, the shop
	/// name and the price.
	/// </summary>
	public static void RechargeByTno(int tmpl, string shopname, float money){
		_Instance.RechargeBuy (tmpl, shopname, money);
	}
	
	private void RequestBuy (int tmpl, bool money, int num)
	{
		_GameServer.requestShopBuy(tmpl, true, num);
	}
	
	private void RechargeBuy (int tmpl, string shopname, float money)
	{
		Debug.LogError("RechargeBuy__TEST___" + tmpl + "___" + shopname + "___" + money);
		// selectedTmpl and the cleared flag are set before the event is raised, so callers reading
		// _BCANBUY see false until a result handler runs.
		selectedTmpl = tmpl;
		bCanBuy = false;
		_Instance.RECHARGE_BY_TNO(selectedTmpl, shopname, money);
	}
	public delegate void _FUNC_RECHARGE_(int selected, string shopname, float money);
	public event _FUNC_RECHARGE_ RECHARGE_BY_TNO; // 用于实际费用扣除时，SDK自行调用实现

	
	#region 初始化
	private void _TNO_1_INIT_()
	{
		Debug.LogError("TEST\t\t_TNO_1_INIT_");
		EXIT_GAME_BY_TNO  = _TNO_1_EXIT_GAME_;
		GET_MORE_BY_TNO = _TNO1_GET_MORE_;
		RECHARGE_BY_TNO = _TNO1_RECHARGE_;
		// The billing library is initialized here so that the later ExitWithUI, ShowMoreGames and
		// DoBilling calls in variant 1 find it ready.
		CmBillingAndroid.Instance.InitializeApp();
	}
	private void _TNO_2_INIT_()// 无需操作
	{
		EXIT_GAME_BY_TNO = _TNO_2_EXIT_GAME_;
		GET_MORE_BY_TNO = _TNO2_GET_MORE_;
		RECHARGE_BY_TNO = _TNO2_RECHARGE_;
	}
	private void _TNO_3_INIT_()// 无需操作
	{
		EXIT_GAME_BY_TNO = _TNO_3_EXIT_GAME_;
		GET_MORE_BY_TNO = _TNO3_GET_MORE_;
		RECHARGE_BY_TNO = _TNO3_RECHARGE_;
	}
	private void _TNO_4_INIT_()// 监听电信计费点
	{
		EXIT_GAME_BY_TNO = _TNO_4_EXIT_GAME_;
		GET_MORE_BY_TNO = _TNO4_GET_MORE_;
		RECHARGE_BY_TNO = _TNO4_RECHARGE_;
		// This variant needs the activity's initSDK call before payments.
		jaro.Call("initSDK");
	}
	private void _TNO_5_INIT_()// 无需操作
	{
		EXIT_GAME_BY_TNO = _TNO_5_EXIT_GAME_;
		GET_MORE_BY_TNO = _TNO5_GET_MORE_;
		RECHARGE_BY_TNO = _TNO5_RECHARGE_;
	}
	private void _TNO_6_INIT_()// 无需操作
	{
		EXIT_GAME_BY_TNO = _TNO_6_EXIT_GAME_;
		GET_MORE_BY_TNO = _TNO6_GET_MORE_;
		RECHARGE_BY_TNO = _TNO6_RECHARGE_;
	}
	private void _TNO_7_INIT_()// 监听计费点
	{
		EXIT_GAME_BY_TNO = _TNO_7_EXIT_GAME_;
		GET_MORE_BY_TNO = _TNO7_GET_MORE_;
		RECHARGE_BY_TNO = _TNO7_RECHARGE_;
		// This variant initializes payment on the activity with an empty argument.
		jaro.Call("initPay", string.Empty);
	}
	private void _TNO_8_INIT_()// 无需操作
	{
		EXIT_GAME_BY_TNO = _TNO_8_EXIT_GAME_;
		GET_MORE_BY_TNO = _TNO8_GET_MORE_;
		RECHARGE_BY_TNO = _TNO8_RECHARGE_;
	}
	private void _TNO_9_INIT_()// 无需操作
	{
		EXIT_GAME_BY_TNO = _TNO_9_EXIT_GAME_;
		GET_MORE_BY_TNO = _TNO9_GET_MORE_;
		RECHARGE_BY_TNO = _TNO9_RECHARGE_;
	}
	#endregion
	
	#region 退出游戏
	/// <summary>
	/// 退出游戏
	/// </summary>
	private void _TNO_1_EXIT_GAME_()
	{
		Debug.LogError("TEST  \t\t\t_TNO_1_EXIT_GAME_");
		// Variant 1 exits through the billing library's own exit UI, while variant 6 goes through
		// the activity; the other variants call Application.Quit directly.
		CmBillingAndroid.Instance.ExitWithUI();
	}
	/// <summary>
	/// 退出游戏
	/// </summary>
	private void _TNO_2_EXIT_GAME_()
	{
		Application.Quit();
	}
	/// <summary>
	/// 退出游戏
	/// </summary>
	private void _TNO_3_EXIT_GAME_()
	{
		Application.Quit();
	}
	/// <summary>
	/// 退出游戏
	/// </summary>
	private void _TNO_4_EXIT_GAME_()
	{
		Application.Quit();
	}
	/// <summary>
	/// 退出游戏
	/// </summary>
	private void _TNO_5_EXIT_GAME_()
	{
		Application.Quit();
	}
	/// <summary>
	/// 退出游戏
	/// </summary>
	private void _TNO_6_EXIT_GAME_()
	{
		jaro.Call("exieGame");
	}
	/// <summary>
	/// 退出游戏
	/// </summary>
	private void _TNO_7_EXIT_GAME_()
	{
		Application.Quit();
	}
	/// <summary>
	/// 退出游戏
	/// </summary>
	private void _TNO_8_EXIT_GAME_()
	{
		Application.Quit();
	}
	/// <summary>
	/// 退出游戏
	/// </summary>
	private void _TNO_9_EXIT_GAME_()
	{
		Application.Quit();
	}
	#endregion
	#region 获取更多
	/// <summary>
	/// 获取更多游戏
	/// </summary>
	private void _TNO1_GET_MORE_ ()
	{
		CmBillingAndroid.Instance.ShowMoreGames();
	}
	
	/// <summary>
	/// 获取更多游戏
	/// </summary>
	private void _TNO2_GET_MORE_()
	{
		// Variants 2 through 9 all open the same web page in the system browser.
		Application.OpenURL("http://wapgame.189.cn/hd/yx?CAF=YOUR_CHANNEL_ID");
	}
	/// <summary>
	/// 获取更多游戏
	/// </summary>
	private void _TNO3_GET_MORE_()
	{
		Application.OpenURL("http://wapgame.189.cn/hd/yx?CAF=YOUR_CHANNEL_ID");
	}
	/// <summary>
	/// 获取更多游戏
	/// </summary>
	private void _TNO4_GET_MORE_()
	{
		Application.OpenURL("http://wapgame.189.cn/hd/yx?CAF=YOUR_CHANNEL_ID");
	}
	/// <summary>
	/// 获取更多游戏
	/// </summary>
	private void _TNO5_GET_MORE_()
	{
		Application.OpenURL("http://wapgame.189.cn/hd/yx?CAF=YOUR_CHANNEL_ID");
	}
	/// <summary>
	/// 获取更多游戏
	/// </summary>
	private void _TNO6_GET_MORE_()
	{
		Application.OpenURL("http://wapgame.189.cn/hd/yx?CAF=YOUR_CHANNEL_ID");
	}
	/// <summary>
	/// 获取更多游戏
	/// </summary>
	private void _TNO7_GET_MORE_()
	{
		Application.OpenURL("http://wapgame.189.cn/hd/yx?CAF=YOUR_CHANNEL_ID");
	}
	/// <summary>
	/// 获取更多游戏
	/// </summary>
	private void _TNO8_GET_MORE_()
	{
		Application.OpenURL("http://wapgame.189.cn/hd/yx?CAF=YOUR_CHANNEL_ID");
	}
	/// <summary>
	/// 获取更多游戏
	/// </summary>
	private void _TNO9_GET_MORE_()
	{
		Application.OpenURL("http://wapgame.189.cn/hd/yx?CAF=YOUR_CHANNEL_ID");
	}
	#endregion
	#region 真金购买
	/// <summary>
	/// 真金购买
	/// </summary>
	private void _TNO1_RECHARGE_(int selected, string shopname, float money)
	{
		Debug.LogError("_TNO1_RECHARGE_:  TMPL:__" + selected + "___shopname:__" + shopname + "___MONEY:__" + money);
		string codeid = string.Empty;
		// The price is matched as text from float.ToString, which uses the current culture: 1.5f
		// matches "1.5" only where the decimal separator is a period.
		switch(money.ToString())
		{
		case "0.05":    codeid = "YOUR_PAYCODE_PREFIX_001";    break;
		case "0.1":    codeid = "YOUR_PAYCODE_PREFIX_002";    break;
		case "1":    codeid = "YOUR_PAYCODE_PREFIX_003";    break;
		case "1.5":    codeid = "YOUR_PAYCODE_PREFIX_004";    break;
		case "2":    codeid = "YOUR_PAYCODE_PREFIX_005";    break;
		case "4":    codeid = "YOUR_PAYCODE_PREFIX_006";    break;
		case "5":    codeid = "YOUR_PAYCODE_PREFIX_007";    break;
		case "8":    codeid = "YOUR_PAYCODE_PREFIX_008";    break;
		case "10":    codeid = "YOUR_PAYCODE_PREFIX_009";    break;
		case "15":    codeid = "YOUR_PAYCODE_PREFIX_010";    break;
		case "20":    codeid = "YOUR_PAYCODE_PREFIX_011";    break;
		case "30":    codeid = "YOUR_PAYCODE_PREFIX2_012";    break;
		}
		Debug.LogError(codeid);
		// The order id is the template, the day-hour-minute-second stamp (8 digits) and 4 random
		// digits; for template 3005 that makes 16 characters.
		string gdx = selected.ToString() + DateTime.Now.ToString("ddHHmmss") + GetRandomStr(4);
		// Only the last three characters of the mapped code go to billing; when no price matched,
		// codeid is empty, Substring(-3) throws ArgumentOutOfRangeException, and neither the
		// server report nor billing runs.
		string codeidstr = codeid.Substring(codeid.Length - 3);
		// The server is told about the order before billing starts; the last DoBilling argument
		// names OnBillingResult below.
		SendSmsBuyReq(selected, gdx);
		CmBillingAndroid.Instance.DoBilling(true, true, codeidstr, gdx, "_INIT_", "OnBillingResult");
	}
	private void _TNO2_RECHARGE_(int selected, string shopname, float money)
	{
		string yd_sid = string.Empty;
		// Id is the template, a 12-digit year-to-second stamp and 14 random digits; template 3005
		// gives 30 characters.
		yd_sid = selected.ToString() + DateTime.Now.ToString("yyMMddHHmmss") + GetRandomStr(14);
		SendSmsBuyReq(selected, yd_sid);
		SendUniFee(yd_sid, shopname, money.ToString());
	}
	private void _TNO3_RECHARGE_(int selected, string shopname, float money)
	{
		// Variants 3 and 8 share this scheme: "1", a 6-digit time and 2 random digits make a
		// 9-character id, and the server copy appends "F" and the price, for example "F2" for a
		// price of 2.
		string nsid = "1" + DateTime.Now.ToString("HHmmss") + GetRandomStr(2);
		SendSmsBuyReq(selected, nsid + "F" + money.ToString());
		SendJarFee(nsid, money.ToString(), false);
	}

	/// <summary>
	/// 真金购买
	/// </summary>
	private void _TNO4_RECHARGE_(int selected, string shopname, float money)
	{
		// Id is the template, an 8-digit stamp and 6 random digits.
		string sid = selected.ToString() + DateTime.Now.ToString("ddHHmmss") + GetRandomStr(6);
		SendSmsBuyReq(selected, sid);
		Fee91Sdk(sid, money.ToString());
	}

	/// <summary>
	/// 真金购买
	/// </summary>
	/// <param name="money">Money.</param>
	private void _TNO5_RECHARGE_(int selected, string shopname, float money)
	{
		string codeid = string.Empty;
		bool bill2 = true;
		if(bill2)
		{
			// With bill2 true, prices 2, 4 and 6 pick a fee code by exact float comparison; any
			// other price leaves codeid empty, and that empty code is sent.
			if(money == 2)    codeid = "020";
			else if (money == 4) codeid = "040";
			else if (money == 6) codeid = "060";
		}
		else
		{
			if(money == 6)   codeid = "01";
			else if (money == 8) codeid = "02";
			else if (money == 10) codeid = "03";
		}
		
		string hid = selected.ToString() + DateTime.Now.ToString("ddHHmmss") + GetRandomStr(10);
		SendSmsBuyReq(selected, hid);
		SendXHOffLinePay(hid, codeid, "1001");
	}
	/// <summary>
	/// 真金购买
	/// </summary>
	/// <param name="money">Money.</param>
	private void _TNO6_RECHARGE_(int tmpl, string shopname, float money)
	{
		// Unlike the other variants, this one makes no server report. Templates not listed keep
		// code "001", as 3001 does. The outcome arrives through _TNO6_CALLBACK_.
		string codeid = "001";
		if(tmpl == 3001){ 
			codeid = "001";
		}
		else if(tmpl == 3115){
			codeid = "002";
		}
		else if(tmpl == 3002){
			codeid = "003";
		}else if(tmpl == 3125){
			codeid = "004";
		}else if(tmpl == 3003){
			codeid = "005";
		}
		else if(tmpl == 3004){
			codeid = "006";
		}
		else if(tmpl == 3005){
			codeid = "007";
		}
		else if(tmpl == 3006){
			codeid = "008";
		}
		else if(tmpl == 3008){
			codeid = "009";
		}
		else if(tmpl == 3010){
			codeid = "010";
		}
		else if(tmpl == 3012){
			codeid = "011";
		}
		else if(tmpl == 3015){
			codeid = "012";
		}
		else if(tmpl == 3018){
			codeid = "013";
		}
		else if(tmpl == 3020){
			codeid = "014";
		}
		else if(tmpl == 3025){
			codeid = "015";
		}
		else if(tmpl == 3030){
			codeid = "016";
		}
		jaro.Call("PayFor", codeid);
		
	}
	private void AddCoin_TNO6(int tmpl)
	{
		// The amount comes from the item currently selected in SShopFpsController, not from tmpl,
		// so that selection must not change before the callback arrives.
		int coin = SShopFpsController.i._CurSelected.sit.coin;
		SingleMaster.i._PlayerInfo.UpdateMyMoney(1, coin);
	}
	public static void ShowHelp()
	{
		Debug.Log("TEST ShowHelp");
		jaro.Call("showHelp");
	}
	
	private void _TNO6_CALLBACK_(string payresult)
	{
		// "1" credits coins and reports success, "0" reports failure and "-1" reports a cancel;
		// any other text sends no message, but buying is re-enabled in every case.
		if(payresult.Equals("1"))
		{
			AddCoin_TNO6(selectedTmpl);
			Controller._UICamera.SendMessage("BuySuccessfullForCJ");
		}
		else if(payresult.Equals("0"))
		{
			Controller._UICamera.SendMessage("BuySuccessFailedForCJ");
		}
		else if(payresult.Equals("-1"))
		{
			Controller._UICamera.SendMessage("BuyCancelFullForCJ");
		}
		bCanBuy = true;
	}
	/// <summary>
	/// 真金购买
	/// </summary>
	/// <param name="money">Money.</param>
	private void _TNO7_RECHARGE_(int selected, string shopname, float money)
	{
		string jSid = selected.ToString() + DateTime.Now.ToString("ddHHmmss") + GetRandomStr(10);
		SendSmsBuyReq(selected, jSid);
		// The fee is sent in hundredths: a price of 2 becomes "200".
		SendJarKYSJ(jSid, selected, (money * 100).ToString());
	}
	/// <summary>
	/// 真金购买
	/// </summary>
	/// <param name="money">Money.</param>
	private void _TNO8_RECHARGE_ (int selected, string shopname, float money)
	{
		string sid = "1" + DateTime.Now.ToString("HHmmss") + GetRandomStr(2);
		SendSmsBuyReq(selected, sid + "F" + money.ToString());
		SendJarFee(sid, money.ToString(), false);
	}

	/// <summary>
	/// 购买
	/// </summary>
	private void _TNO9_RECHARGE_(int selected, string shopname, float money)
	{
		lastSellectTmpl = selected;
		// Templates 3115, 3116 and 3117 use fixed fees of 1.5, 1 and 0.05; any other template is
		// charged the given price.
		float fee = money * 1;
		if(selected == 3115){
			fee = 1.5f;
		}else if(selected == 3116){
			fee = 1f;
		}else if(selected == 3117){
			fee = 0.05f;
		}
		// Id is a 12-digit year-to-second stamp plus 4 random digits, 16 characters, with no
		// template prefix.
		string mmid = DateTime.Now.ToString ("yyMMddHHmmss") + GetRandomStr (4);
		SendSmsBuyReq (selected, mmid);
		MmFeeOrder(mmid, fee);
		// No callback is wired here; GetPayCallBack polls the activity's result after 10 seconds.
		Invoke("GetPayCallBack", 10f);
	}
	
	private void GetPayCallBack ()
	{
		// Buying is re-enabled before the result is read, so it is re-enabled even when the
		// payment failed.
		bCanBuy = true;
		string payResult = GetPayResult();
		Debug.LogError("GetPayCallBack___TEST_________payresult:_"+payResult+"______"+Time.time);
		if(payResult.Equals("1"))
		{
			int coin = 0;
			int curTmpl = lastSellectTmpl;
			if(curTmpl == 3115)
			{
				coin = 150;
				Debug.LogError("TEST___COIN:__" + coin);
			}
			else if(curTmpl == 3116)
			{
				coin = 100;
				Debug.LogError("TEST___COIN:__" + coin);
			}
			else if(curTmpl == 3117)
			{
				coin = 30;
				Debug.LogError("TEST___COIN:__" + coin);
			}
			else
			{
				// Other templates get their last two digits times 100: 3020 gives 20, so 2000
				// coins.
				int temp = lastSellectTmpl % 100;
				coin = temp * 100;
				Debug.LogError("TEST___COIN:__" + coin);
			}
				Debug.LogError("TMPL:__" + curTmpl + "___TEST________lastSellectTmpl:__" + lastSellectTmpl + "___COIN:__" + coin + "_________" + (curTmpl == 3115));
			SingleMaster.i._PlayerInfo.UpdateMyMoney(1, coin);
			// If the UI camera is gone, the coins stay credited and only the message is skipped.
			if(null == Controller._UICamera)	return;
			Controller._UICamera.SendMessage("BuySuccessfullForCJ");
		}
		else
		{
			if(null == Controller._UICamera)	return;
			Controller._UICamera.SendMessage("BuySuccessFailedForCJ");
		}
	}
	private void SendJarFee(string sid, string fee, bool issms)
	{
		// issms picks the activity's SmsPay method instead of Pay; variants 3 and 8 pass false.
		if(issms)
			jaro.Call("SmsPay", sid, fee);
		else
			jaro.Call("Pay", sid, fee);
	}
	
	private string GetPayResult()
	{
		// Reads the activity's PayResult field at the moment of the call rather than waiting for a
		// change.
		string result = jaro.Get<string>("PayResult");
		return result;
	}
	
	private void SendUniFee(string sid, string name, string money)
	{
		jaro.Call("UniPayFee", sid, name, money.ToString());
	}

	private void Fee91Sdk(string sid, string money)
	{
		jaro.Call("TestNdUniPayForCoin", sid, money.ToString());
	}

	private void SendXHOffLinePay(string sid,string feecode,string exp)
	{
		Debug.LogError(sid+"\t\t"+feecode+"\t\t"+exp+"\t\t\t"+isTno);
		jaro.Call("Pay", sid,feecode,exp);
	}

	private void SendJarKYSJ(string sid,int selectid,string fee)
	{
		jaro.Call("startPay",sid,selectid.ToString(),fee.ToString());
	}

	private void MmFeeOrder(string sid, float money)
	{
		// The order of the arguments to MMOrder is fee first, then id.
		jaro.Call("MMOrder", money.ToString(), sid);
	}
	
	private string GetRandomStr (int digit)
	{
		System.Random crandom = new System.Random();
		string crandomstr = "123456789";
		string randomstr = string.Empty;
		for(int i = 1; i <= digit; i++)
			randomstr += crandomstr.Substring(crandom.Next(0,crandomstr.Length), 1);
		return randomstr;
	}
	#endregion
	
	private void SendSmsBuyReq(int money, string id)
	{
		// Callers pass the item template as the first argument; when the server is offline, the
		// order is not reported and the purchase continues.
		if(!_Instance._GameServer.online)	return;
		_Instance._GameServer.moneySmsRelive(money, id);
	}
	private void OnBillingResult(string result)
	{	
		Debug.LogError("OnBillingResult  BEGIN");
		// Expects fields separated by '|' and reads the second one: "x|1" is a success, and "x|2"
		// or "x|3" is a failure.
		string[] results = result.Split('|');
		if (results.Length > 1)
		{
			bool isSuccess = "1" == results[1];
			Debug.Log(isTno + "results[1]): \t" + results[1] + " \t\tRESULT(BOOL): " + isSuccess);
			if (isSuccess)
			{
				// The coin amount comes from the item currently selected in SShopUIController;
				// template 3117 also calls MarKPlayer before the coins are credited.
				SItem curItem =  SShopUIController.i._CurSelected.sit;
					int coin =  curItem.coin;
					if(curItem.tmpl == 3117)
					{// Mark uplayer
						SingleMaster.i._PlayerInfo.MarKPlayer();
					}
				SingleMaster.i._PlayerInfo.UpdateMyMoney(1, coin);
				Controller._UICamera.SendMessage("BuySuccessfullForCJ");
			}
			else if("2" == results[1])
			{
				Controller._UICamera.SendMessage("BuySuccessFailedForCJ");
			}
			else if("3" == results[1])
			{
				Controller._UICamera.SendMessage("BuySuccessFailedForCJ");
			}
			// A result with only one field skips this line, so buying stays blocked; other codes
			// in the second field send no UI message but re-enable buying.
			bCanBuy = true;
		}
	}
}

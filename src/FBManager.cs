/*
 * Handles Facebook sign-in and account binding. On non-standalone platforms, LogIn and Binding ask
 * the Facebook SDK for read permissions. The SDK result goes to LogInResult or BindingResult,
 * which take user_id and access_token and either pass them to LoginManager or push the token in a
 * social binding packet. On standalone, SendFBLogin opens a browser page keyed by a new GUID and
 * sets mIsFBSend. From then on FBUpdate, which must be called every frame, starts GetFBToken about
 * once a second until a reply holds name&token or MaxLoginCount polls fail.
 * ClearStandaloneLoginInfo returns this shared polling state to idle.
 */
using UnityEngine;
using System.Collections;

using Facebook.Unity;
using System.Collections.Generic;

public class FBManager : Singleton<FBManager>
{
	/// <summary>
	/// Limit on polls answered without a token; at one poll per second this gives up after at least
	/// about a minute.
	/// </summary>
	private const int MaxLoginCount = 60;

	/// <summary>
	/// True while a GetFBToken request is running, so FBUpdate never starts a second one alongside
	/// it.
	/// </summary>
	private bool mIsFBGet;
	/// <summary>
	/// Set once the browser page is opened; FBUpdate polls only while this is true.
	/// </summary>
	private bool mIsFBSend;
	private int mCount;
	private float mTime;
	private WWW mFBGet;

	#region Variables
	protected string LastResponse { get { return lastResponse; } set { lastResponse = value; } }
	private string lastResponse = string.Empty;
	
	private string fbname = string.Empty;
	private string fbToken = string.Empty;
	
	protected string Status { get { return status; } set { status = value; } }
	private string status = "Ready";

	/// <summary>
	/// GUID put in both the opened page and every token poll; emptied on reset.
	/// </summary>
	private string tempcode = string.Empty;
	private string url = "https://login.example/fb_login/"; 
	#endregion

	#region FBInit & OnHideUnity
	public void SetInit(){
		D.log( "FB init done" );
		if (FB.IsLoggedIn)
		{
			D.log("FB Logged In");
		}
	}

	/// <summary>
	/// Freezes game time while the game is hidden, and restores it and reports activation when it
	/// is shown again.
	/// </summary>
	public void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown)
		{
			// pause the game - we will need to hide
			Time.timeScale = 0;
		}
		else
		{
			// start the game back up - we're getting focus again
			Time.timeScale = 1;
			FB.ActivateApp();
		}
	}
	#endregion

	#region FB
	/// <summary>
	/// Null when the UI manager is absent or the component is not a UI101_Login, so callers check
	/// it first.
	/// </summary>
	public UI101_Login LoginUI{
		get{
			if(MonoSingleton<UGUIManager>.Inst != null){
				return MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)EUI.Login) as UI101_Login;
			} else{
				return null;
			}
		}
	}

	public bool isLogin()
	{
		return FB.IsLoggedIn;
	}

	/// <summary>
	/// Standalone builds skip the SDK dialog; GetFBToken later picks sign-in or binding from
	/// LoginManager.IsLogin.
	/// </summary>
	public void LogIn()
	{
		if (!GFunction.IsStandalone () ) 
		{
			List<string> permissions = new List<string>();
			permissions.Add("public_profile");
			permissions.Add("email");
			permissions.Add("user_friends");
			
			FB.LogInWithReadPermissions(permissions, LogInResult);
		} 
		else 
		{
			CoroutineMgr.StartCoroutineEx(SendFBLogin());
		}
	}

	public void LogOut()
	{
		FB.LogOut();
		if(LoginUI != null)	LoginUI.SetFBLogBtn(true);
	}

	/// <summary>
	/// Like LogIn, but the SDK result goes to BindingResult.
	/// </summary>
	public void Binding()
	{
		if (!GFunction.IsStandalone () ) 
		{
			List<string> permissions = new List<string>();
			permissions.Add("public_profile");
			permissions.Add("email");
			permissions.Add("user_friends");
			
			FB.LogInWithReadPermissions(permissions, BindingResult);
		} else {
			CoroutineMgr.StartCoroutineEx(SendFBLogin());
		}
	}

	/// <summary>
	/// Status and LastResponse only feed the log, and Status keeps its earlier value on an empty
	/// response; whether to send depends on FB.IsLoggedIn alone.
	/// </summary>
	public void BindingResult(IResult result)
	{
		if (result == null)
		{
			LastResponse = "Null Response\n";
			return;
		}
		// Some platforms return the empty string instead of null.
		if (!string.IsNullOrEmpty(result.Error))
		{
			Status = "Error - Check log for details";
			LastResponse = "Error Response:\n" + result.Error;
		}
		else if (result.Cancelled)
		{
			Status = "Cancelled - Check log for details";
			LastResponse = "Cancelled Response:\n" + result.RawResult;
		}
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			Status = "Success - Check log for details";
			LastResponse = "Success Response:\n" + result.RawResult;
		}
		else
		{
			LastResponse = "Empty Response\n";
		}
		
		Debug.Log(Status);
		if (!LastResponse.StartsWith("Success Response:")) Debug.Log(LastResponse);
		
		if (FB.IsLoggedIn)
		{
			// A missing key leaves fbname or fbToken holding the value from an earlier login.
			if (result.ResultDictionary.ContainsKey("user_id")) {
				fbname = result.ResultDictionary["user_id"].ToString();
			}
			if (result.ResultDictionary.ContainsKey("access_token")) {
				 fbToken = result.ResultDictionary["access_token"].ToString();
			}
			
			// The token is pushed into the packet buffer first, so SendMsg carries it with the
			// FB_BindingAccount command.
			TPacket.PushString(fbToken);
			GSocket.SendMsg((byte)ECommand.Social,(byte)SocialCommand.FB_BindingAccount);
		}
		else
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.Failure, GText.Get(28071));
		}
	}

	/// <summary>
	/// Mirrors BindingResult, but hands the id and token to DoFBLogin and re-enables the login
	/// button whichever branch ran.
	/// </summary>
	public void LogInResult(IResult result)
	{
		if (result == null)
		{
			LastResponse = "Null Response\n";
			return;
		}
		// Some platforms return the empty string instead of null.
		if (!string.IsNullOrEmpty(result.Error))
		{
			Status = "Error - Check log for details";
			LastResponse = "Error Response:\n" + result.Error;
		}
		else if (result.Cancelled)
		{
			Status = "Cancelled - Check log for details";
			LastResponse = "Cancelled Response:\n" + result.RawResult;
		}
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			Status = "Success - Check log for details";
			LastResponse = "Success Response:\n" + result.RawResult;
		}
		else
		{
			LastResponse = "Empty Response\n";
		}
		
		Debug.Log(Status);
		if (!LastResponse.StartsWith("Success Response:")) Debug.Log(LastResponse);
		
		if (FB.IsLoggedIn)
		{
			if (result.ResultDictionary.ContainsKey("user_id")) {
				fbname = result.ResultDictionary["user_id"].ToString();
			}
			if (result.ResultDictionary.ContainsKey("access_token")) {
				 fbToken = result.ResultDictionary["access_token"].ToString();
			}
			Singleton<LoginManager>.Inst.DoFBLogin(fbname, fbToken);
		}
		else
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.Failure, GText.Get(28071));
		}

		LoginUI.SetFBLogBtn(true);
	}
	#endregion

	#region FBGetToken
	/// <summary>
	/// Shows a busy indicator and waits one frame before opening the page. mIsFBSend is set last,
	/// and only then does FBUpdate begin polling.
	/// </summary>
	IEnumerator SendFBLogin()
	{
		Singleton<LoadingSys>.Inst.OpenBusyLoading( EBusyLoadingKind.ClientUse, 5 );
		yield return null;

		tempcode = System.Guid.NewGuid().ToString();
		string temp = string.Format( url + "facebooklogin.aspx?TempCode={0}", tempcode);
		D.log("tempcode created");
		Application.OpenURL( temp );
		mIsFBSend = true;
	}

	IEnumerator GetFBToken()
	{
		mFBGet = new WWW(string.Format( url + "get_facebooktoken.aspx?TempCode={0}",tempcode));
		yield return mFBGet;

		D.log( "mFBGet received, length = " + mFBGet.text.Length );

		// "0", or a reply without name&token, means no token yet. The try is counted and the next
		// poll is allowed. After MaxLoginCount tries, everything is reset.
		if( mFBGet.text == "0" || mFBGet.text.IndexOf('&') < 0 )
		{
			mCount++;
			mIsFBGet = false;

			if( mCount >= MaxLoginCount )
			{
				ClearStandaloneLoginInfo();
				Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn( GText.MESSAGETITLE,GText.LOGINFB_ERROR );
			}
		}
		else
		{
			// For example "abc&xyz" gives fbname "abc" and fbToken "xyz"; text after a second '&'
			// is dropped.
			string[] fbinfoay = mFBGet.text.Split('&');
			fbname = fbinfoay [0];
			fbToken = fbinfoay [1];

			// Resetting first stops FBUpdate from polling again and closes the busy indicator.
			ClearStandaloneLoginInfo();

			if( !Singleton<LoginManager>.Inst.IsLogin )
			{	
				Singleton<LoginManager>.Inst.DoFBLogin( fbname,fbToken );
			}
			else
			{
				TPacket.PushString( fbToken );
				GSocket.SendMsg( (byte)ECommand.Social, (byte)SocialCommand.FB_BindingAccount );
			}
		}

		// Only still set after a failed poll that did not reach the limit, since
		// ClearStandaloneLoginInfo already disposed it otherwise.
		if (mFBGet != null) 
		{
			mFBGet.Dispose ();
			mFBGet = null;
		}
	}

	/// <summary>
	/// mTime is not advanced while a request runs, so the one-second gap counts from the end of the
	/// previous poll.
	/// </summary>
	public void FBUpdate()
	{
		if( !GFunction.IsStandalone() )	return;
		if( !mIsFBSend ) return;
		if( mIsFBGet ) return;

		if( mTime >= 1f )
		{
			mIsFBGet = true;
			mTime = 0f;
			CoroutineMgr.StartCoroutineEx( GetFBToken() );
		}

		mTime += Time.deltaTime;
	}

	void ClearStandaloneLoginInfo()
	{
		mIsFBGet = false;
		mIsFBSend = false;
		mCount = 0;
		mTime = 0;
		tempcode = string.Empty;
		if (mFBGet != null) {
			mFBGet.Dispose ();
		}
		mFBGet = null;

		Singleton<LoadingSys>.Inst.CloseBusyLoading( EBusyLoadingKind.ClientUse, 5 );
	}
	#endregion
}

using UnityEngine;

/// <summary>
/// Google Play services on the device. GoogleApiAvailability asks the services' availability
/// class once whether they can be used by this activity; any missing piece (no class instance,
/// no activity) means they are not available.
/// </summary>
public class GoogleFunc : Singleton<GoogleFunc>
{
    private const string API_CLASS = "com.google.android.gms.common.GoogleApiAvailability";
    private const string PLAYER_CLASS = "com.unity3d.player.UnityPlayer";
    // ConnectionResult.SUCCESS
    private const int CONNECTION_SUCCESS = 0;

    private bool mChecked;
    private bool mAvailable;

    public bool GoogleApiAvailability
    {
        get
        {
            if (!mChecked)
            {
                mAvailable = CheckAvailability();
                mChecked = true;
                D.log("GoogleApiAvailability: " + mAvailable);
            }
            return mAvailable;
        }
    }

    private bool CheckAvailability()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return false;
        }
        using (AndroidJavaClass apiClass = new AndroidJavaClass(API_CLASS))
        {
            AndroidJavaObject api = apiClass.CallStatic<AndroidJavaObject>("getInstance");
            if (api == null)
            {
                return false;
            }
            using (AndroidJavaClass player = new AndroidJavaClass(PLAYER_CLASS))
            {
                AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
                if (activity == null)
                {
                    return false;
                }
                return api.Call<int>("isGooglePlayServicesAvailable", activity) == CONNECTION_SUCCESS;
            }
        }
    }
}

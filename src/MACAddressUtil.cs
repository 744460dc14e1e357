/*
 * Supplies a device MAC address string through the lazily initialised MAC property. The first read
 * runs Init, which on Android builds asks a Java class for the address. Calls to the Conditional
 * methods compile away when their symbols are undefined. Elsewhere Init therefore only sets the
 * flag, and MAC stays empty unless GetWindowsMacAddress has written the shared mMAC field.
 */
using UnityEngine;
using System.Diagnostics;

using System.Net.Sockets;
using System.Net.NetworkInformation;

public static class MACAddressUtil
{

    /// <summary>
    /// Stored by GetWindowsMacAddress when no usable adapter address is found.
    /// </summary>
    private const string DEFAULT_MAC = "None_02:00:00:00:00:00";

    /// <summary>
    /// Compared against the upper-cased adapter description, so the word in any casing marks a
    /// loopback adapter.
    /// </summary>
    private const string WINDOWS_LOOPBACK = "LOOPBACK";

    private const string ANDROID_JAVA_CLASS_NAME = "com.lorletix.mactools.GetMacTools";

    private const string ANDROID_JAVA_FUNCTION_NAME = "GetMacAddress";

    private static string mMAC = string.Empty;

    /// <summary>
    /// Set after the first Init and never reset, so later reads skip the Java call and return
    /// whatever mMAC holds.
    /// </summary>
    private static bool mInit = false;
    public static string MAC
    {
        get
        {
            if (!mInit)
            {
                Init();
            }
            return mMAC;
        }
    }

    private static void Init()
    {
        GetAndroidMacAddress();

        mInit = true;
    }

    [Conditional("UNITY_ANDROID")]
    private static void GetAndroidMacAddress()
    {

        using (AndroidJavaClass android = new AndroidJavaClass(ANDROID_JAVA_CLASS_NAME))
        {
            mMAC = (string)android.CallStatic<string>(ANDROID_JAVA_FUNCTION_NAME, new object[0]);
        }
    }

    [Conditional("UNITY_IOS")]
    private static void GetIOSAdvertisingIdentifier()
    {

    }


    /// <summary>
    /// Keeps the first Ethernet or Gigabit Ethernet adapter with an address whose description lacks
    /// LOOPBACK. Failing that it keeps the last loopback one, and failing both it uses DEFAULT_MAC.
    /// For example, adapters [loopback A, Ethernet B, Ethernet C] give B's address.
    /// </summary>
    [Conditional("UNITY_STANDALONE_WIN"), Conditional("UNITY_EDITOR")]
    public static void GetWindowsMacAddress()
    {
        NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
        NetworkInterface adapter = null;   // 取得所有網路介面

        // Cleared once the first normal adapter is stored, so later normal adapters never
        // overwrite it.
        bool isNextOne = true;
        string tmpWindowsMac = string.Empty;                           // 用來存LOOPBACK的位址
        string tmpNormalWindowsMac = string.Empty;                     //備用
        for (int i = 0; i < adapters.Length; i++)
        {
            adapter = adapters[i];                                         // 依序取得網路介面  
            PhysicalAddress padd = adapter.GetPhysicalAddress();           // 取得MAC 

            // Adapters without a hardware address give an empty string and are skipped.
            if (padd.ToString() != string.Empty)
            {
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                    || adapter.NetworkInterfaceType == NetworkInterfaceType.GigabitEthernet)
                {    //這裡我們只需要乙太網路卡跟Gigabit網路卡的, 其他的不需要在取得

                    if (adapter.Description.ToUpper().Contains(WINDOWS_LOOPBACK))
                    {       // 判斷是否為LOOPBACK位址
                        tmpWindowsMac = padd.ToString();                               // 將MAC位址存下來
                    }
                    else
                    {
                        if (isNextOne)
                        {               // 判斷是否要再看看還有沒有多個介面
                            tmpNormalWindowsMac = padd.ToString();
                            isNextOne = false;
                        }
                    }
                }
            }
        }


        if (!tmpNormalWindowsMac.Equals(string.Empty))
        {          // 先判斷是否為空值
            mMAC = tmpNormalWindowsMac;                                              // 不為空值則以此為主
        }
        else if (!tmpWindowsMac.Equals(string.Empty))
        {               // 然後再判斷是否為空值
            mMAC = tmpWindowsMac;                                                    // 不為空值則以此為主
        }
        else
        {                                                               // 兩個都是空值
            mMAC = DEFAULT_MAC;                                                       // 給預設值
        }

    }
}

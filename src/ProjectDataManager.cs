/*
 * Supplies per-region build and release settings (identifiers, store links, server hosts, version
 * text), chosen by area, version define, plugin flags and build target. ProjectDataManager holds
 * those four selectors as static fields. Init fills them from compile symbols through
 * [Conditional] setters, or SetCustomData sets them directly; SetSwitchSystem then picks the
 * region class for the current area. Each private region class overrides ProjectDataBase and reads
 * the manager's static selectors inside every getter, so values follow the selectors at the moment
 * of the read, not when the instance was made. GetData initialises on first use, and ReSetDomain
 * must run after HK is selected for the HK release host to be filled in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using MyIails;

/// <summary>
/// Contract every region class implements: the abstract members have no default, while the virtual
/// ones give shared values that a region may override.
/// </summary>
public abstract class ProjectDataBase
{
        public abstract string Project_Email { get; }
        public abstract string Project_Name { get; }
        public abstract string Product_Name { get; }
        public abstract string Bundle_ID { get; }
        public abstract string Project_HTTP_Address { get; }
        public abstract string Project_FTP_Address { get; }
        public abstract string ReleaseVersion { get; }
        public abstract string GAME_LOADPATH { get; }
        public abstract string FacebookId { get; }
        public abstract string FacebookName { get; }
        public abstract string Area { get; }
        public abstract string Development_Team { get; }

        public abstract int Bundle_Version_Code { get; }

        /// <summary>
        /// Overridable default; no region class here overrides it, nor any of the virtual paths and
        /// signing values below.
        /// </summary>
        public virtual string KEY_STORE_NAME { get { return "/06.AndroidKey/game.keystore"; } }

        /// <summary>
        /// Format string with two slots, {0} and {1}, that callers fill through string.Format.
        /// </summary>
        public virtual string ICON_PATH { get { return "Assets/05.Icon/{0}/ICON{1}.png"; } }
        public virtual string DIALOG_BANNER_PATH { get { return "Assets/05.Icon/{0}/LogoStarted.png"; } }

        public virtual string KEY_STORE_PASS { get { return "YOUR_KEY_STORE_PASS"; } }
        public virtual string KEY_ALIAS_NAME { get { return "game"; } }
        public virtual string KEY_ALIAS_PASS { get { return "YOUR_KEY_ALIAS_PASS"; } }

        /// <summary>
        /// Maps the manager's current build target to a number: Android 1, iOS 2, StandaloneWindows
        /// 3, and 0 for any other value. It reads ProjectDataManager.BuildTarget on each get, so
        /// the number follows later SetCustomData calls.
        /// </summary>
        public virtual int GAME_PLAYFORM
        {
                get
                {
                        switch (ProjectDataManager.BuildTarget)
                        {
                                default: return 0;
                                case eBuildTarget.Android: return 1;
                                case eBuildTarget.iOS: return 2;
                                case eBuildTarget.StandaloneWindows: return 3;
                        }
                }
        }

        /// <summary>
        /// Constant first field of Show_Version; every region inherits it unchanged.
        /// </summary>
        public virtual int GAME_PLAY_VERSION { get { return 1; } }

        public virtual string Show_Version
        {
                get { return string.Format("Ver : {0}.{1}.{2}.{3}_{4}", GAME_PLAY_VERSION, GAME_PLAYFORM, ReleaseVersion, Bundle_Version_Code, Area); }
        }
}

/// <summary>
/// Static holder of the active region data. The selector fields below are shared by every nested
/// region class, which reads them directly in its getters.
/// </summary>
public static class ProjectDataManager
{
        #region Data
        /// <summary>
        /// One cached instance per region, passed by ref to GFunction.GetUnit in SetSwitchSystem.
        /// HK is held as ProjectData_HK_New, so ProjectData_HK is reached here only as its base
        /// class.
        /// </summary>
        private static ProjectData_TW mProjectData_TW;
        private static ProjectData_HK_New mProjectData_HK;
        private static ProjectData_CN mProjectData_CN;
        private static ProjectData_TH mProjectData_TH;

        /// <summary>
        /// The currently selected region data, written only by SetSwitchSystem and returned by
        /// GetData and GetCustomData.
        /// </summary>
        private static ProjectDataBase mProjetDataBase;
        #endregion
        #region Flag
        /// <summary>
        /// mArea and mVersionDefine hold their enum's default value until Init or SetCustomData
        /// writes them; mPlugin starts as None and mBuildTarget as Android.
        /// </summary>
        private static eArea mArea;
        private static eVersionDefine mVersionDefine;
        private static ePlugin mPlugin = ePlugin.None;
        private static eBuildTarget mBuildTarget = eBuildTarget.Android;
        #endregion
        /// <summary>
        /// Set by both Init and SetCustomData. GetData calls Init only while this is false, so a
        /// SetCustomData call made first keeps its values instead of having compile symbols applied
        /// over them.
        /// </summary>
        private static bool mIsInit = false;

        #region Interne
        /// <summary>
        /// Coroutine that only does work when the selected data is the HK class. In that case it
        /// starts pd.SetDomain through CoroutineMgr.StartCoroutineEx and yields that call's
        /// coroutine member; for any other area it ends at once. It must run after SetSwitchSystem
        /// has picked HK, and because SetDomain reads mVersionDefine, the version must be set
        /// beforehand too.
        /// </summary>
        public static IEnumerator ReSetDomain()
        {
                // The is-test is false for a null selection, so before any area is chosen this
                // coroutine does nothing.
                if (mProjetDataBase is ProjectData_HK_New)
                {
                        ProjectData_HK_New pd = mProjetDataBase as ProjectData_HK_New;
                        yield return CoroutineMgr.StartCoroutineEx(pd.SetDomain()).coroutine;
                }
                yield break;
        }

        /// <summary>
        /// Fills the selectors from compile symbols, then selects the region data for the resulting
        /// area. Calling it again resets plugin flags to those given by symbols and overwrites any
        /// selector whose symbol is defined, replacing what SetCustomData set earlier.
        /// </summary>
        public static void Init()
        {
                SetAllData();
                SetSwitchSystem(mArea);
                mIsInit = true;
        }

        /// <summary>
        /// Lazy entry point: the first call made without a prior Init or SetCustomData runs Init,
        /// and later calls return the current selection.
        /// </summary>
        public static ProjectDataBase GetData()
        {
                if (!mIsInit)
                {
                        Init();
                }
                return mProjetDataBase;
        }

        /// <summary>
        /// Returns the selection without initialising, so on a fresh start, before Init, GetData or
        /// SetCustomData, it is null.
        /// </summary>
        public static ProjectDataBase GetCustomData { get { return mProjetDataBase; } }

        /// <summary>
        /// BuildTarget is also what ProjectDataBase.GAME_PLAYFORM reads to number the platform.
        /// </summary>
        public static eBuildTarget BuildTarget { get { return mBuildTarget; } }

        public static eArea NowArea { get { return mArea; } }

        /// <summary>
        /// Sets every selector from the arguments instead of compile symbols and never calls
        /// SetAllData. Plugin flags are cleared and then ORed from pluginAy, so passing {Platform,
        /// MyCard} leaves exactly those two flags. An empty array leaves None, and a null array
        /// throws when its Length is read.
        /// </summary>
        public static void SetCustomData(eArea area, eVersionDefine versionDefine, ePlugin[] pluginAy, eBuildTarget buildTarget)
        {
                mArea = area;
                mVersionDefine = versionDefine;
                mBuildTarget = buildTarget;

                // The clear must come before SetPluginFlag: flags are combined with |=, so without
                // it flags from an earlier Init or call would survive.
                ClaerCashFlow();
                SetPluginFlag(pluginAy);

                // Runs after mArea is assigned so the switch sees the new area; the other
                // selectors are read later, on each property get.
                SetSwitchSystem(mArea);
                mIsInit = true;
        }

        /// <summary>
        /// Points mProjetDataBase at the instance for the given area, obtained from
        /// GFunction.GetUnit with that region's field passed by ref. An unlisted value goes to the
        /// default branch and leaves the previous selection in place.
        /// </summary>
        public static void SetSwitchSystem(eArea area)
        {
                switch (area)
                {
                        case eArea.TW: mProjetDataBase = GFunction.GetUnit<ProjectData_TW>(ref mProjectData_TW); break;
                        // HK selects ProjectData_HK_New, whose Release HTTP host stays empty until
                        // ReSetDomain runs.
                        case eArea.HK: mProjetDataBase = GFunction.GetUnit<ProjectData_HK_New>(ref mProjectData_HK); break;
                        // MA has no region class here, so the previous selection stays.
                        case eArea.MA: break;
                        case eArea.CN: mProjetDataBase = GFunction.GetUnit<ProjectData_CN>(ref mProjectData_CN); break;
                        case eArea.TH: mProjetDataBase = GFunction.GetUnit<ProjectData_TH>(ref mProjectData_TH); break;
                        default: D.error("[ProjectData] Area Error : " + area.ToString()); break;
                }
        }

        /// <summary>
        /// Every setter is called here, and each only takes effect when its compile symbol is
        /// defined.
        /// </summary>
        private static void SetAllData()
        {
                // Order decides conflicts, because each compiled-in call overwrites the one before
                // it. With both TW and TH defined the area ends as TH; with Release and QA defined
                // the version ends as QA, and with TSM_Debug also defined it ends as TSM_Debug.
                // When no symbol of a group is defined, that selector keeps its prior value. The
                // plugin setters OR into mPlugin, so their order does not matter.
                ClaerCashFlow();
                SetTWData();
                SetHKData();
                SetCNData();
                SetTHData();

                Release();
                QA();
                TSM_Debug();

                Platform();
                MyCard();
                Alipay();

                // These follow Unity's platform symbols. With none defined, mBuildTarget keeps its
                // previous value, which is Android on a fresh start.
                Android();
                iOS();
                StandaloneWindows();
        }
        #region COMPILER_ASSISANT
        /// <summary>
        /// [Conditional] drops every call to these methods unless the named symbol is defined where
        /// the call is compiled, so each body can be a plain assignment.
        /// </summary>
        [Conditional("TW")]
        private static void SetTWData() { mArea = eArea.TW; }

        [Conditional("HK")]
        private static void SetHKData() { mArea = eArea.HK; }

        [Conditional("CN")]
        private static void SetCNData() { mArea = eArea.CN; }

        [Conditional("TH")]
        private static void SetTHData() { mArea = eArea.TH; }

        [Conditional("TSM_Debug")]
        private static void TSM_Debug() { mVersionDefine = eVersionDefine.TSM_Debug; }

        [Conditional("Release")]
        private static void Release() { mVersionDefine = eVersionDefine.Release; }

        [Conditional("QA")]
        private static void QA() { mVersionDefine = eVersionDefine.QA; }

        /// <summary>
        /// Plugin setters combine with |=, so several plugin symbols can be active together.
        /// </summary>
        [Conditional("Platform")]
        private static void Platform() { mPlugin |= ePlugin.Platform; }

        [Conditional("MyCard")]
        private static void MyCard() { mPlugin |= ePlugin.MyCard; }

        [Conditional("Alipay")]
        private static void Alipay() { mPlugin |= ePlugin.Alipay; }

        /// <summary>
        /// ORs each entry in turn; a duplicate entry changes nothing, since ORing the same flag
        /// twice leaves the same bits.
        /// </summary>
        private static void SetPluginFlag(ePlugin[] pluginAy)
        {
                for (int i = 0; i < pluginAy.Length; ++i) mPlugin |= pluginAy[i];
        }

        /// <summary>
        /// Resets plugin flags to ePlugin.None; both SetAllData and SetCustomData call it before
        /// adding flags.
        /// </summary>
        private static void ClaerCashFlow() { mPlugin = ePlugin.None; }

        [Conditional("UNITY_ANDROID")]
        private static void Android() { mBuildTarget = eBuildTarget.Android; }
        [Conditional("UNITY_IOS")]
        private static void iOS() { mBuildTarget = eBuildTarget.iOS; }
        /// <summary>
        /// UNITY_STANDALONE maps to StandaloneWindows, and as the last call in SetAllData it wins
        /// if several target symbols are defined.
        /// </summary>
        [Conditional("UNITY_STANDALONE")]
        private static void StandaloneWindows() { mBuildTarget = eBuildTarget.StandaloneWindows; }
        #endregion
        #endregion

        #region ProjectData_TW
        /// <summary>
        /// Region data for area TW. Its getters ignore mPlugin and branch only on mBuildTarget or
        /// mVersionDefine, read at each get.
        /// </summary>
        private class ProjectData_TW : ProjectDataBase
        {
                #region Property
                public override string Bundle_ID
                {
                        get
                        {
                                // All three listed targets return the same identifier. A target
                                // outside them falls out of the switch, logs an error and still
                                // returns that identifier, so every path yields a value.
                                switch (mBuildTarget)
                                {
                                        case eBuildTarget.Android: return "tw.com.example.ts";
                                        case eBuildTarget.iOS: return "tw.com.example.ts";
                                        case eBuildTarget.StandaloneWindows: return "tw.com.example.ts";
                                }
                                UnityEngine.Debug.LogError("TW_Data Bundle_ID Error");
                                return "tw.com.example.ts";
                        }
                }

                public override string FacebookId { get { return "YOUR_FACEBOOK_APP_ID"; } }

                public override string FacebookName { get { return "吞食天地S"; } }

                public override string GAME_LOADPATH
                {
                        get
                        {
                                // Empty in the editor whatever the target. In a player it maps the
                                // target to a download link, and any other target gets an empty
                                // string.
                                if (Application.isEditor) return string.Empty;
                                switch (mBuildTarget)
                                {
                                        case eBuildTarget.Android: return "https://play.google.com/store/apps/details?id=com.example.ts5hk";
                                        case eBuildTarget.iOS: return "https://itunes.apple.com/app/idYOUR_APP_STORE_ID";
                                        case eBuildTarget.StandaloneWindows: return "https://ts5.game.example/pc.php";
                                        default: return string.Empty;
                                }
                        }
                }

                public override string Project_Email { get { return "support@game.example"; } }

                public override string Project_HTTP_Address
                {
                        get
                        {
                                // Chosen by version define. The default branch returns the same
                                // host as TSM_Debug, so an unlisted version behaves like
                                // TSM_Debug.
                                switch (mVersionDefine)
                                {
                                        case eVersionDefine.Release: return "ts5twftp.game.example";
                                        case eVersionDefine.QA: return "192.168.41.64";
                                        case eVersionDefine.TSM_Debug: return "192.168.33.28";
                                        default: return "192.168.33.28";
                                }
                        }
                }

                public override string Project_FTP_Address
                {
                        get
                        {
                                // Release uses a host different from the HTTP one, while QA and
                                // TSM_Debug reuse the host their HTTP address gives.
                                switch (mVersionDefine)
                                {
                                        case eVersionDefine.Release: return "203.0.113.34";
                                        case eVersionDefine.QA: return "192.168.41.64";
                                        case eVersionDefine.TSM_Debug: return "192.168.33.28";
                                        default: return "192.168.33.28";
                                }
                        }
                }

                public override string Project_Name { get { return "TSM_TW"; } }

                public override string Product_Name { get { return "吞食天地S"; } }

                public override string ReleaseVersion
                {
                        get
                        {
                                // Every branch yields "1" for this region whatever the target or
                                // version define; the value feeds the third field of Show_Version.
                                switch (mBuildTarget)
                                {
                                        case eBuildTarget.Android: return mVersionDefine == eVersionDefine.Release ? "1" : "1";
                                        case eBuildTarget.iOS: return mVersionDefine == eVersionDefine.Release ? "1" : "1";
                                        case eBuildTarget.StandaloneWindows: return mVersionDefine == eVersionDefine.Release ? "1" : "1";
                                        default: return "1";
                                }
                        }
                }

                public override string Area { get { return "TW"; } }

                public override int Bundle_Version_Code { get { return 1; } }

                public override string Development_Team
                {
                        get
                        {
                                // Only iOS builds get a team value; every other target gets an
                                // empty string.
                                if (mBuildTarget == eBuildTarget.iOS) return "YOUR_TEAM_ID";
                                else return string.Empty;
                        }
                }
                #endregion
        }
        #endregion
        #region ProjectData_HK
        /// <summary>
        /// ProjectData_HK
        /// </summary>
        private class ProjectData_HK : ProjectDataBase
        {
                #region Property
                /// <summary>
                /// Unlike TW, the iOS identifier also depends on plugin flags: one value when
                /// mPlugin.Have reports ePlugin.Alipay, another otherwise. Targets outside the
                /// three cases log an error and return the Android identifier.
                /// </summary>
                public override string Bundle_ID
                {
                        get
                        {
                                switch (mBuildTarget)
                                {
                                        case eBuildTarget.Android: return "com.example.newsango";
                                        case eBuildTarget.iOS:
                                                if (mPlugin.Have(ePlugin.Alipay)) return "com.example.ipa.newsango";
                                                else return "com.example.x.newsango";
                                        case eBuildTarget.StandaloneWindows: return "com.example.newsango";
                                }
                                UnityEngine.Debug.LogError("HK_Data Bundle_ID Error");
                                return "com.example.newsango";
                        }
                }

                public override string FacebookId { get { return "YOUR_FACEBOOK_APP_ID"; } }

                public override string FacebookName { get { return "newsango"; } }

                public override string GAME_LOADPATH
                {
                        get
                        {
                                // The editor check comes first. In a player, the Platform flag
                                // chooses between a store link and a direct download link on
                                // Android and iOS; Windows always gets its own link.
                                if (Application.isEditor) return string.Empty;
                                switch (mBuildTarget)
                                {
                                        case eBuildTarget.Android:
                                                if (mPlugin.Have(ePlugin.Platform)) return "https://play.google.com/store/apps/details?id=com.example.newsango";
                                                else return "https://ts5.game.example/apk.php";
                                        case eBuildTarget.iOS:
                                                if (mPlugin.Have(ePlugin.Platform)) return "https://itunes.apple.com/app/idYOUR_NEW_APP_STORE_ID";
                                                else return "https://ts5.game.example/ipa.php";
                                        case eBuildTarget.StandaloneWindows: return "https://ts5.game.example/pc.php";
                                        default: return string.Empty;
                                }
                        }
                }

                public override string Project_Email { get { return "support@game.example"; } }

                /// <summary>
                /// ProjectData_HK_New overrides this, so the instance selected for HK never returns
                /// this Release host from here.
                /// </summary>
                public override string Project_HTTP_Address
                {
                        get
                        {
                                switch (mVersionDefine)
                                {
                                        case eVersionDefine.Release: return "ts5hkftp.game.example";
                                        case eVersionDefine.QA: return "192.168.41.64";
                                        case eVersionDefine.TSM_Debug: return "192.168.33.28";
                                        default: return "192.168.33.28";
                                }
                        }
                }

                public override string Project_FTP_Address
                {
                        get
                        {
                                switch (mVersionDefine)
                                {
                                        case eVersionDefine.Release: return "203.0.113.34";
                                        case eVersionDefine.QA: return "192.168.41.64";
                                        case eVersionDefine.TSM_Debug: return "192.168.33.28";
                                        default: return "192.168.33.28";
                                }
                        }
                }

                public override string Project_Name { get { return "NewSango"; } }

                public override string Product_Name { get { return "新三國"; } }

                public override string ReleaseVersion
                {
                        get
                        {
                                switch (mBuildTarget)
                                {
                                        case eBuildTarget.Android: return mVersionDefine == eVersionDefine.Release ? "13" : "13";
                                        case eBuildTarget.iOS: return mVersionDefine == eVersionDefine.Release ? "13" : "13";
                                        case eBuildTarget.StandaloneWindows: return mVersionDefine == eVersionDefine.Release ? "13" : "13";
                                        default: return "13";
                                }
                        }
                }
                public override string Area { get { return "HK"; } }

                public override int Bundle_Version_Code { get { return 13; } }

                public override string Development_Team
                {
                        get
                        {
                                // On iOS the team follows the same ePlugin.Alipay test as
                                // Bundle_ID, so the identifier and team switch together.
                                if (mBuildTarget == eBuildTarget.iOS) return mPlugin.Have(ePlugin.Alipay) ? "YOUR_ALIPAY_TEAM_ID" : "YOUR_TEAM_ID";
                                else return string.Empty;
                        }
                }
                #endregion
        }
        #endregion
        #region ProjectData_HK_New
        /// <summary>
        /// Differs from the HK data only in its HTTP address: for Release it returns mDoMain,
        /// filled by SetDomain, and every other member is inherited.
        /// </summary>
        private class ProjectData_HK_New : ProjectData_HK
        {
                #region Property
                /// <summary>
                /// Starts empty, so until SetDomain has run, a Release build's HTTP address is an
                /// empty string.
                /// </summary>
                private string mDoMain = string.Empty;
                public override string Project_HTTP_Address
                {
                        get
                        {
                                switch (mVersionDefine)
                                {
                                        case eVersionDefine.Release: return mDoMain;
                                        case eVersionDefine.QA: return "192.168.41.64";
                                        case eVersionDefine.TSM_Debug: return "192.168.33.28";
                                        default: return "192.168.33.28";
                                }
                        }
                }
                #endregion
                #region Intern
                /// <summary>
                /// Sets mDoMain only when the version is Release; otherwise it exits and leaves any
                /// earlier value in place. It finishes on its first step and is started through
                /// ProjectDataManager.ReSetDomain.
                /// </summary>
                public IEnumerator SetDomain()
                {
                        if (mVersionDefine != eVersionDefine.Release) yield break;
                        mDoMain = "ts5hkftp.game.example";
                        yield break;
                }
                #endregion
        }
        #endregion
        #region ProjectData_CN
        /// <summary>
        /// Region data for CN. Like HK, its iOS identifier and download links depend on plugin
        /// flags, but its QA host differs from the other regions and Development_Team is empty for
        /// every target.
        /// </summary>
        private class ProjectData_CN : ProjectDataBase
        {
                #region Property
                public override string Bundle_ID
                {
                        get
                        {
                                switch (mBuildTarget)
                                {
                                        case eBuildTarget.Android: return "com.example.ts5hk";
                                        case eBuildTarget.iOS:
                                                if (mPlugin.Have(ePlugin.Alipay)) return "com.example.ipa.ts5hk";
                                                else return "com.example.x.ts5hk";
                                        case eBuildTarget.StandaloneWindows: return "com.example.ts5hk";
                                }
                                // Targets outside the three cases log an error and return the
                                // Android identifier.
                                UnityEngine.Debug.LogError("HK_Data Bundle_ID Error");
                                return "com.example.ts5hk";
                        }
                }

                public override string FacebookId { get { return "YOUR_FACEBOOK_APP_ID"; } }

                public override string FacebookName { get { return "TS5CN"; } }

                public override string GAME_LOADPATH
                {
                        get
                        {
                                // Editor builds get an empty string. In a player, the Platform
                                // flag picks the store link over the direct download link on
                                // Android and iOS.
                                if (Application.isEditor) return string.Empty;
                                switch (mBuildTarget)
                                {
                                        case eBuildTarget.Android:
                                                if (mPlugin.Have(ePlugin.Platform)) return "https://play.google.com/store/apps/details?id=com.example.ts5hk";
                                                else return "https://ts5.game.example/apk.php";
                                        case eBuildTarget.iOS:
                                                if (mPlugin.Have(ePlugin.Platform)) return "https://itunes.apple.com/app/idYOUR_APP_STORE_ID";
                                                else return "https://ts5.game.example/ipa.php";
                                        case eBuildTarget.StandaloneWindows: return "https://ts5.game.example/pc.php";
                                        default: return string.Empty;
                                }
                        }
                }
                public override string Project_Email { get { return "support@game.example"; } }

                /// <summary>
                /// QA maps to a host no other region uses, for both HTTP and FTP; Release and
                /// TSM_Debug match HK.
                /// </summary>
                public override string Project_HTTP_Address
                {
                        get
                        {
                                switch (mVersionDefine)
                                {
                                        case eVersionDefine.Release: return "ts5hkftp.game.example";
                                        case eVersionDefine.QA: return "192.168.41.66";
                                        case eVersionDefine.TSM_Debug: return "192.168.33.28";
                                        default: return "192.168.33.28";
                                }
                        }
                }

                public override string Project_FTP_Address
                {
                        get
                        {
                                switch (mVersionDefine)
                                {
                                        case eVersionDefine.Release: return "203.0.113.34";
                                        case eVersionDefine.QA: return "192.168.41.66";
                                        case eVersionDefine.TSM_Debug: return "192.168.33.28";
                                        default: return "192.168.33.28";
                                }
                        }
                }

                public override string Project_Name { get { return "TSM_CN"; } }

                public override string Product_Name { get { return "吞食天地5"; } }

                public override string ReleaseVersion
                {
                        get
                        {
                                switch (mBuildTarget)
                                {
                                        case eBuildTarget.Android: return mVersionDefine == eVersionDefine.Release ? "1" : "1";
                                        case eBuildTarget.iOS: return mVersionDefine == eVersionDefine.Release ? "1" : "1";
                                        case eBuildTarget.StandaloneWindows: return mVersionDefine == eVersionDefine.Release ? "1" : "1";
                                        default: return "1";
                                }
                        }
                }

                public override string Area { get { return "CN"; } }

                public override int Bundle_Version_Code { get { return 1; } }

                /// <summary>
                /// Empty for every target, iOS included, unlike the other regions.
                /// </summary>
                public override string Development_Team
                {
                        get
                        {
                                return string.Empty;
                        }
                }
                #endregion
        }
        #endregion
        #region ProjectData_TH
        /// <summary>
        /// Region data for TH. Its Bundle_ID and download links ignore plugin flags, but on iOS
        /// Development_Team still switches on ePlugin.Alipay.
        /// </summary>
        private class ProjectData_TH : ProjectDataBase
        {
                #region Property
                public override string Bundle_ID
                {
                        get
                        {
                                switch (mBuildTarget)
                                {
                                        case eBuildTarget.Android: return "com.example.ts5hk";
                                        case eBuildTarget.iOS: return "com.example.x.ts5hk";
                                        case eBuildTarget.StandaloneWindows: return "com.example.ts5hk";
                                }
                                // Targets outside the three cases log an error and return the
                                // Android identifier.
                                UnityEngine.Debug.LogError("TH_Data Bundle_ID Error");
                                return "com.example.ts5hk";
                        }
                }

                public override string FacebookId { get { return "YOUR_FACEBOOK_APP_ID"; } }

                public override string FacebookName { get { return "TS5th"; } }

                public override string GAME_LOADPATH
                {
                        get
                        {
                                // Editor builds get an empty string; in a player each target has
                                // one fixed link, whatever the plugin flags.
                                if (Application.isEditor) return string.Empty;
                                switch (mBuildTarget)
                                {
                                        case eBuildTarget.Android: return "https://play.google.com/store/apps/details?id=com.example.ts5hk";
                                        case eBuildTarget.iOS: return "https://itunes.apple.com/app/idYOUR_APP_STORE_ID";
                                        case eBuildTarget.StandaloneWindows: return "https://ts5.game.example/pc.php";
                                        default: return string.Empty;
                                }
                        }
                }

                public override string Project_Email { get { return "support@game.example"; } }

                public override string Project_HTTP_Address
                {
                        get
                        {
                                switch (mVersionDefine)
                                {
                                        // Release uses a TH-specific host, while QA and TSM_Debug
                                        // share the hosts TW and HK use.
                                        case eVersionDefine.Release: return "patch.ts5th.example";
                                        case eVersionDefine.QA: return "192.168.41.64";
                                        case eVersionDefine.TSM_Debug: return "192.168.33.28";
                                        default: return "192.168.33.28";
                                }
                        }
                }

                public override string Project_FTP_Address
                {
                        get
                        {
                                switch (mVersionDefine)
                                {
                                        case eVersionDefine.Release: return "203.0.113.34";
                                        case eVersionDefine.QA: return "192.168.41.64";
                                        case eVersionDefine.TSM_Debug: return "192.168.33.28";
                                        default: return "192.168.33.28";
                                }
                        }
                }

                public override string Project_Name { get { return "TSM_TH"; } }

                public override string Product_Name { get { return "吞食天地5"; } }

                /// <summary>
                /// Every branch yields "1", the third field of Show_Version for TH.
                /// </summary>
                public override string ReleaseVersion
                {
                        get
                        {
                                switch (mBuildTarget)
                                {
                                        case eBuildTarget.Android: return mVersionDefine == eVersionDefine.Release ? "1" : "1";
                                        case eBuildTarget.iOS: return mVersionDefine == eVersionDefine.Release ? "1" : "1";
                                        case eBuildTarget.StandaloneWindows: return mVersionDefine == eVersionDefine.Release ? "1" : "1";
                                        default: return "1";
                                }
                        }
                }

                public override string Area { get { return "TH"; } }

                public override int Bundle_Version_Code { get { return 1; } }

                public override string Development_Team
                {
                        get
                        {
                                // Only iOS gets a team, chosen by the ePlugin.Alipay flag as in
                                // the HK data; every other target gets an empty string.
                                if (mBuildTarget == eBuildTarget.iOS) return mPlugin.Have(ePlugin.Alipay) ? "YOUR_ALIPAY_TEAM_ID" : "YOUR_TEAM_ID";
                                else return string.Empty;
                        }
                }
                #endregion
        }
        #endregion
}

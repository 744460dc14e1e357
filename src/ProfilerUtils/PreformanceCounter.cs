/*
 * Measures the frame rate and Unity's reserved memory, and draws them in a column of on-screen
 * labels along with version, server time, data size and audio count. Update adds up the per-frame
 * rates and publishes an average every half second. OnGUI reads the published values on each GUI
 * pass while ShowLog is set. Start must run first, so that the countdown begins at the full
 * interval and the version text is loaded.
 */
using UnityEngine;

namespace ProfilerUtils
{
    public class PreformanceCounter : MonoBehaviourEx
    {
        /// <summary>
        /// Height of each label row in pixels; the Nth label is drawn at vh + 24·N.
        /// </summary>
        const float mShowV = 24f;

        public bool ShowLog = true;

        float mTimeLeft; 		// Left time for current interval
        float mAccum;			// FPS accumulated over the interval
        int mFrames;			// Frames drawn over the interval
        float mFPS;             // 0.5秒的平均帧率
        float mTPF;             // 0.5秒的平均耗时，是个给人看的ms值
        float mUnityMem;        // unity占用的内存，单位MB

        int mShowC;
        int mShowBtn;

        float mUpdateInterval = 0.5f; 	// How often should the number should get updated
        string mShowVersion = string.Empty;

        float vw;
        float vh;

        void Start()
        {
            mTimeLeft = mUpdateInterval;
            CountGameVersion();
        }

        void Update()
        {
            mTimeLeft -= Time.deltaTime;
            // Adds the frame's rate scaled by timeScale. For example, deltaTime 0.0167 at
            // timeScale 1 adds about 60, and at timeScale 0 the frame adds nothing.
            mAccum += Time.timeScale / Time.deltaTime;
            ++mFrames;

            if (mTimeLeft <= 0.0)
            {
                // Averages the per-frame rates. For example, 30 frames of about 60 sum to about
                // 1800, so mFPS is 60 and mTPF is 1000/60 ≈ 16.7 ms.
                mFPS = mAccum / mFrames;
                mTPF = 1000f / mFPS;		// 平均耗时换算成ms
                mTimeLeft = mUpdateInterval;
                mAccum = 0f;
                mFrames = 0;
            }

            // Converts bytes to megabytes every frame; for example, 209,715,200 bytes gives 200.
            mUnityMem = (float)UnityEngine.Profiler.GetTotalReservedMemory() / (1024f * 1024f);
        }

        void OnGUI()
        {
            if (!ShowLog)
                return;

            // Each label post-increments mShowC, so the rows restart at the top on every GUI pass.
            mShowC = 0;
            mShowBtn = 0;

            // Anchors the column at four fifths of the width and three fifths of the height; for
            // example, 1280×720 gives x 1024 and a first row at y 432.
            vw = Singleton<GData>.Inst.GameWidth / 5f * 4f;
            vh = Singleton<GData>.Inst.GameHeight/ 5f * 3f;

            GUI.Label(new Rect(vw, vh + mShowV * mShowC++, 300, mShowV), mShowVersion);
            GUI.Label(new Rect(vw, vh + mShowV * mShowC++, 300, mShowV), string.Format("Time : {0}", Singleton<GData>.Inst.ServerDateTime.ToString("HH:mm:ss")));
            GUI.Label(new Rect(vw, vh + mShowV * mShowC++, 300, mShowV), string.Format("FPS: {0}", FPS));
            GUI.Label(new Rect(vw, vh + mShowV * mShowC++, 300, mShowV), string.Format("UnityMemory : {0}", UnityMem));
            GUI.Label(new Rect(vw, vh + mShowV * mShowC++, 300, mShowV), string.Format("DataMemory : {0}", Singleton<GData>.Inst.DataSize));
            GUI.Label(new Rect(vw, vh + mShowV * mShowC++, 300, mShowV), string.Format("AudioPlayCount : {0}", MonoSingleton<MultimediaSys>.Inst.GetAudioCount()));
            GUI.Label(new Rect(vw, vh + mShowV * mShowC++, 300, mShowV), string.Format("MAC : {0}", MACAddressUtil.MAC));
            vh = 8;
        }

        void OnTestClickEvent3(GameObject Obj, int tagIndex)
        {
            int index = tagIndex;
        }

        void OnTestClickEvent4(GameObject Obj, int tagIndex, string EditCharacter)
        {
            int index = tagIndex;
        }

        /// <summary>
        /// 统计游戏版本号
        /// </summary>
        private void CountGameVersion()
        {
            mShowVersion = ProjectDataManager.GetData().Show_Version;
        }

        public float FPS { get { return mFPS; } }
        public float TPF { get { return mTPF; } }
        public float UnityMem { get { return mUnityMem; } }
    }
}

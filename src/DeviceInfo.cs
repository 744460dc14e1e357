/*
 * Rates the device's hardware from Unity's SystemInfo. CalScore adds 16 sub-scores of 1 to 8 each,
 * so the total lies between 16 and 72, and GetDeviecLevel and GetDeviceSummary map that total to a
 * tier. GetSystemMemoryLv and GetGraphicsMemoryLv each grade one value with their own thresholds,
 * separate from the score. ShowDetail builds a readable report of the raw values.
 */
using UnityEngine;
using System;

public class DeviceInfo : Singleton<DeviceInfo>
{
    public enum Level
    {
        NONE,
        LOW,
        MIDDLE,
        HIGH,
    }

    const int SCORE_8 = 8;
    const int SCORE_7 = 7;
    const int SCORE_6 = 6;
    const int SCORE_5 = 5;
    const int SCORE_4 = 4;
    const int SCORE_3 = 3;
    const int SCORE_2 = 2;
    const int SCORE_1 = 1;

    /// <summary>
    /// Cached total, where 0 means not yet computed. Every total is at least 16, so it is computed
    /// once per instance.
    /// </summary>
    int deviceScore = 0;

    #region 硬體配置
    /// <summary>
    /// 系統記憶體
    /// </summary>
    public Level GetSystemMemoryLv()
    {
        // Memory in megabytes: 2048 gives HIGH, 1024 MIDDLE and 512 LOW.
        int systemMemory = SystemInfo.systemMemorySize;
        if (systemMemory >= 1800)
        {
            return Level.HIGH;
        }
        else if (systemMemory >= 900)
        {
            return Level.MIDDLE;
        }
        else
        {
            return Level.LOW;
        }
    }

    /// <summary>
    /// 顯卡記體
    /// </summary>
    public Level GetGraphicsMemoryLv()
    {
        // Graphics memory in megabytes: 900 and above is HIGH and 500 to 899 is MIDDLE.
        int graphicsMemory = SystemInfo.graphicsMemorySize;
        if (graphicsMemory >= 900)
        {
            return Level.HIGH;
        }
        else if (graphicsMemory >= 500)
        {
            return Level.MIDDLE;
        }
        else
        {
            return Level.LOW;
        }
    }

    /// <summary>
    /// Logs the score on every call; for example 66 is HIGH, 55 MIDDLE and 48 LOW.
    /// </summary>
    public Level GetDeviecLevel()
    {
        int score = CalScore();
        D.log("System Score : " + score);
        if (score >= 60)
        {
            return Level.HIGH;
        }
        else if (score >= 50 && score < 60)
        {
            return Level.MIDDLE;
        }
        else
        {
            return Level.LOW;
        }
    }

    /// <summary>
    /// Every level GetDeviecLevel returns has a case here.
    /// </summary>
    public string GetDeviceSummary()
    {
        string summary = string.Empty;
        switch (GetDeviecLevel())
        {
            case Level.HIGH: summary = "高端設備"; break;
            case Level.MIDDLE: summary = "中端設備"; break;
            case Level.LOW: summary = "低端設備"; break;
        }

        return summary;
    }

    public int CalScore()
    {
        if (deviceScore <= 0)
        {
            // Example: OpenGL ES 3 (8), 1024 MB of graphics memory (8), shader level 35 (3), 4096
            // textures (5), full NPOT (3), 8 cores (5), 4 render targets (5), 3000 MB of RAM (5)
            // and all eight feature checks true (24) add up to 66, which is HIGH.
            deviceScore =
                GetGraphicsDeviceVersion() +
                GetGraphicsMemorySize() +
                GetGraphicsShaderLevel() +
                GetMaxTextureSize() +
                GetNpotSupport() +
                GetProcessorCount() +
                GetSupportedRenderTargetCount() +
                GetSystemMemorySize() +
                GetSupports3DTextures() +
                GetSupportsComputeShaders() +
                GetSupportsImageEffects() +
                GetSupportsInstancing() +
                GetSupportsRenderTextures() +
                GetSupportsRenderToCubemap() +
                GetSupportsShadows() +
                GetSupportsStencils();
        }

        return deviceScore;
    }

    public string ShowDetail()
    {
        // Writes one name and value pair per line, with no newline after the last.
        System.Text.StringBuilder info = new System.Text.StringBuilder();
        info.Append("deviceModel : " + SystemInfo.deviceModel);
        info.AppendLine();
        info.Append("deviceName : " + SystemInfo.deviceName);
        info.AppendLine();
        info.Append("deviceType : " + SystemInfo.deviceType.ToString());
        info.AppendLine();
        info.Append("deviceUniqueIdentifier : " + SystemInfo.deviceUniqueIdentifier);
        info.AppendLine();
        info.Append("graphicsDeviceID : " + SystemInfo.graphicsDeviceID.ToString());
        info.AppendLine();
        info.Append("graphicsDeviceName : " + SystemInfo.graphicsDeviceName);
        info.AppendLine();
        info.Append("graphicsDeviceVendor : " + SystemInfo.graphicsDeviceVendor);
        info.AppendLine();
        info.Append("graphicsDeviceVendorID : " + SystemInfo.graphicsDeviceVendorID.ToString());
        info.AppendLine();
        info.Append("graphicsDeviceVersion : " + SystemInfo.graphicsDeviceVersion);
        info.AppendLine();
        info.Append("graphicsMemorySize 顯卡記憶體: " + SystemInfo.graphicsMemorySize.ToString());
        info.AppendLine();
        info.Append("graphicsShaderLevel設備著色能力水平 : " + SystemInfo.graphicsShaderLevel.ToString());
        info.AppendLine();
        info.Append("maxTextureSize 最大紋理尺寸: " + SystemInfo.maxTextureSize.ToString());
        info.AppendLine();
        info.Append("npotSupport 支持NPOT: " + SystemInfo.npotSupport.ToString());
        info.AppendLine();
        info.Append("operatingSystem 作業系統: " + SystemInfo.operatingSystem);
        info.AppendLine();
        info.Append("processorCount 處理器數量: " + SystemInfo.processorCount.ToString());
        info.AppendLine();
        info.Append("processorType 處理器名稱: " + SystemInfo.processorType);
        info.AppendLine();
        info.Append("supportedRenderTargetCount 有多少同時渲染目標: " + SystemInfo.supportedRenderTargetCount.ToString());
        info.AppendLine();
        info.Append("supports3DTextures 3D紋理: " + SystemInfo.supports3DTextures.ToString());
        info.AppendLine();
        info.Append("supportsAccelerometer 加速度計: " + SystemInfo.supportsAccelerometer.ToString());
        info.AppendLine();
        info.Append("supportsComputeShaders 支持計算著色器: " + SystemInfo.supportsComputeShaders.ToString());
        info.AppendLine();
        info.Append("supportsImageEffects 支持圖像效果: " + SystemInfo.supportsImageEffects.ToString());
        info.AppendLine();
        info.Append("supportsInstancing GPU繪製調用實例化: " + SystemInfo.supportsInstancing.ToString());
        info.AppendLine();
        info.Append("supportsLocationService 設備能夠報告它的位置: " + SystemInfo.supportsLocationService.ToString());
        info.AppendLine();
        info.Append("supportsRenderTextures 渲染紋理: " + SystemInfo.supportsRenderTextures.ToString());
        info.AppendLine();
        info.Append("supportsRenderToCubemap 立方體渲染紋理: " + SystemInfo.supportsRenderToCubemap.ToString());
        info.AppendLine();
        info.Append("supportsShadows 陰影支持: " + SystemInfo.supportsShadows.ToString());
        info.AppendLine();
        info.Append("supportsSparseTextures 稀疏紋理: " + SystemInfo.supportsSparseTextures.ToString());
        info.AppendLine();
        info.Append("supportsStencil 模板緩存: " + SystemInfo.supportsStencil.ToString());
        info.AppendLine();
        info.Append("systemMemorySize 系統記憶體: " + SystemInfo.systemMemorySize);

        return info.ToString();
    }

    #region Calculate Score System
    int GetGraphicsDeviceVersion()
    {
        // This is a plain substring match on the version text. Any "OpenGL ES 3.x" or Vulkan string
        // scores 8.
        if (SystemInfo.graphicsDeviceVersion.IndexOf("OpenGL ES 3.") >= 0 ||
            SystemInfo.graphicsDeviceVersion.IndexOf("Vulkan") >= 0)
        {
            return SCORE_8;
        }
        else if (SystemInfo.graphicsDeviceVersion.IndexOf("OpenGL ES 2.0") >= 0)
        {
            return SCORE_5;
        }
        return SCORE_1;
    }

    /// <summary>
    /// Same 900 and 500 MB cut points as GetGraphicsMemoryLv plus a 300 MB step: 400 MB scores 3,
    /// and under 300 MB scores 1.
    /// </summary>
    public int GetGraphicsMemorySize()
    {
        int graphicsMemory = SystemInfo.graphicsMemorySize;
        if (graphicsMemory >= 900)
        {
            return SCORE_8;
        }
        else if (graphicsMemory >= 500 && graphicsMemory < 900)
        {
            return SCORE_5;
        }
        else if (graphicsMemory >= 300 && graphicsMemory < 500)
        {
            return SCORE_3;
        }
        else
        {
            return SCORE_1;
        }
    }

    int GetGraphicsShaderLevel()
    {
        // Unity reports shader model 3.0 as 30; any lower level scores 1.
        return SystemInfo.graphicsShaderLevel >= 30 ? SCORE_3 : SCORE_1;
    }

    /// <summary>
    /// Largest supported texture side in pixels: 8192 scores 8, 4096 scores 5 and 2048 scores 3.
    /// </summary>
    int GetMaxTextureSize()
    {
        int maxTextSize = SystemInfo.maxTextureSize;
        if (maxTextSize >= 8192)
        {
            return SCORE_8;
        }
        else if (maxTextSize >= 4096 && maxTextSize < 8192)
        {
            return SCORE_5;
        }
        else if (maxTextSize >= 2048 && maxTextSize < 4096)
        {
            return SCORE_3;
        }
        else
        {
            return SCORE_1;
        }
    }

    int GetNpotSupport()
    {
        NPOTSupport npotSupp = SystemInfo.npotSupport;

        if (npotSupp == NPOTSupport.Full)
        {
            return SCORE_3;
        }
        else if (npotSupp == NPOTSupport.Restricted)
        {
            return SCORE_2;
        }
        else
        {
            return SCORE_1;
        }
    }

    int GetProcessorCount()
    {
        return SystemInfo.processorCount >= 4 ? SCORE_5 : SCORE_1;
    }

    /// <summary>
    /// Any device reporting at least one render target gets the full 5.
    /// </summary>
    int GetSupportedRenderTargetCount()
    {
        return SystemInfo.supportedRenderTargetCount >= 1 ? SCORE_5 : SCORE_1;
    }

    /// <summary>
    /// System memory in megabytes on a six-step scale: 3000 scores 5, 1000 scores 2, and under 800
    /// scores 1.
    /// </summary>
    public int GetSystemMemorySize()
    {
        int systemMemory = SystemInfo.systemMemorySize;
        if (systemMemory >= 8000)
        {
            return SCORE_8;
        }
        else if (systemMemory >= 4000 && systemMemory < 8000)
        {
            return SCORE_6;
        }
        else if (systemMemory >= 2000 && systemMemory < 4000)
        {
            return SCORE_5;
        }
        else if (systemMemory >= 1500 && systemMemory < 2000)
        {
            return SCORE_3;
        }
        else if (systemMemory >= 800 && systemMemory < 1500)
        {
            return SCORE_2;
        }
        else
        {
            return SCORE_1;
        }
    }

    /// <summary>
    /// Each of the eight feature checks scores 3 when supported and 1 otherwise, so together they
    /// add 8 to 24 to the total.
    /// </summary>
    int GetSupports3DTextures()
    {
        return SystemInfo.supports3DTextures ? SCORE_3 : SCORE_1;
    }

    int GetSupportsComputeShaders()
    {
        return SystemInfo.supportsComputeShaders ? SCORE_3 : SCORE_1;
    }

    int GetSupportsImageEffects()
    {
        return SystemInfo.supportsImageEffects ? SCORE_3 : SCORE_1;
    }

    int GetSupportsInstancing()
    {
        return SystemInfo.supportsInstancing ? SCORE_3 : SCORE_1;
    }

    int GetSupportsRenderTextures()
    {
        return SystemInfo.supportsRenderTextures ? SCORE_3 : SCORE_1;
    }

    int GetSupportsRenderToCubemap()
    {
        return SystemInfo.supportsRenderToCubemap ? SCORE_3 : SCORE_1;
    }

    int GetSupportsShadows()
    {
        return SystemInfo.supportsShadows ? SCORE_3 : SCORE_1;
    }

    /// <summary>
    /// supportsStencil is a number, not a bool; any nonzero value scores 3.
    /// </summary>
    int GetSupportsStencils()
    {
        return SystemInfo.supportsStencil >= 1 ? SCORE_3 : SCORE_1;
    }

    #endregion

    #endregion
}

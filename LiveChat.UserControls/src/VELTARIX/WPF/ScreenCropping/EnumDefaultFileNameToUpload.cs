namespace VELTARIX.WPF.ScreenCropping
{
    /// <summary>
    /// 上传文件的来源; 为 ScreenCatch 时文件Id取截图的临时文件名 (DefaultEventArgs.MyGuid)
    /// </summary>
    public enum EnumDefaultFileNameToUpload
    {
        ScreenCatch = 1
    }
}

namespace TalveRa
{
    // enumerator for update status
    internal enum UpdateStatus
    {
        UpToDate, // running latest version
        ReadyToDownLoad,	// new version found, available to download
        ReadyToInstall, // new version has been downloaded and is ready to install on next application restart
        Error // error checking for update or downloading update
    }
}

/*
 * Maps a second string key to SystemLogSavedData, the inner level below
 * SystemLogSearchKeySavedData.
 */
using System;
using System.Collections.Generic;

namespace LiveChat.Entities
{
    [Serializable()]
    public class SystemLogSearchValueSavedData : Dictionary<string, SystemLogSavedData>
    {
    }
}

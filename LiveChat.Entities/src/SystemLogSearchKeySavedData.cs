/*
 * The outer level of a two-level string-keyed lookup down to SystemLogSavedData.
 */
using System;
using System.Collections.Generic;

namespace LiveChat.Entities
{
    [Serializable()]
    public class SystemLogSearchKeySavedData : Dictionary<string ,SystemLogSearchValueSavedData>
    {
    }
}

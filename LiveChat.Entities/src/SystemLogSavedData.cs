/*
 * A serializable dictionary mapping integer keys to DataSet values.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LiveChat.Entities
{
    [Serializable()]
    public class SystemLogSavedData : Dictionary<int, DataSet>
    {
    }
}

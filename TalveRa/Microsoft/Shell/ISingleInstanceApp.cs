using System.Collections.Generic;
using System.Windows;
using TalveRa;

namespace Microsoft.Shell
{
    // modifies window to check for previous instance already running 
    // to prevent multiple instances 
    public interface ISingleInstanceApp
    {
        bool SignalExternalCommandLineArgs(IList<string> args);
    }
}

// STAND-IN for the CECopyProtect licence component. There is no licence here: this stand-in
// ALWAYS refuses, so the program's start ends at "Invalid License File".
using System;

namespace CECopyProtect
{
    public class FormCopyProtect : IDisposable
    {
        public FormCopyProtect()
        {
        }

        public bool CheckForValidLicenseFile(string AppName, bool ShowMessages)
        {
            return false;
        }

        public void Dispose()
        {
        }
    }
}

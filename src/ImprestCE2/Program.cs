using System;
using System.Windows.Forms;

namespace ImprestCE2
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Blocks until FormMain closes. The application ends when Run returns. A second copy
            // has already closed FormMain in its constructor, so it ends at once.
            FormMain TheFormMain = new FormMain();
            if (!TheFormMain.IsDisposed) Application.Run(TheFormMain);
        }
    }
}

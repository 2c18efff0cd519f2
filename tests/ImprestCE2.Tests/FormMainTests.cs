using System;
using System.Windows.Forms;
using Xunit;

namespace ImprestCE2.Tests
{
    public class FormMainTests
    {
        [Fact]
        public void StartWithRefusedLicenceSaysSoAndEndsWithoutPassword()
        {
            using (Dialogs d = new Dialogs(Dialogs.Reply(DialogResult.OK)))
            {
                typeof(FormMain).Assembly.EntryPoint.Invoke(null, null);
                Assert.Equal(new[] { "Error: Invalid License File" }, d.Seen);
            }
        }
    }
}

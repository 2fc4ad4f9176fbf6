// Stand-in for the Windows Mobile phone (Microsoft.WindowsMobile.Telephony.Phone). A desktop has no phone line: Talk
// reports the number it was asked to dial on the trace output and places no call.
using System.Diagnostics;

namespace Microsoft.WindowsMobile.Telephony
{
    public class Phone
    {
        public void Talk(string phoneNumber)
        {
            Trace.WriteLine("Phone.Talk: no phone on this device; not dialling " + phoneNumber);
        }
    }
}

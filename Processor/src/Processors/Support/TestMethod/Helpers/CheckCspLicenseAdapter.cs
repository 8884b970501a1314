/*
 * Binds ole32's CLSIDFromString, which parses a CLSID string into a Guid and returns an HRESULT.
 */
using System;
using System.Runtime.InteropServices;

namespace Processor.Processors.Support.TestMethod.Helpers
{
    internal static class CheckCspLicenseAdapter
    {
        [DllImport("ole32.dll", CharSet = CharSet.Unicode)]
        internal static extern int CLSIDFromString(string lpsz, out Guid guid);
    }
}

/*
 * Holds Win32 interop values: a path-length constant for sizing character buffers, and IShellLink
 * resolve flag bits that combine with bitwise OR.
 */
using System;

namespace de.BrileTia.Core.Windows.WinAPI {
    public static class Constants {
        public const int MAX_PATH = 260;
    }
    [Flags]
    public enum IShellLinkResolveFlags : uint {
        SLR_NO_UI = 0x0001,
        SLR_ANY_MATCH = 0x0002,
        SLR_UPDATE = 0x0004,
        SLR_NOUPDATE = 0x0008,
        SLR_NOSEARCH = 0x0010,
        SLR_NOTRACK = 0x0020,
        SLR_NOLINKINFO = 0x0040,
        SLR_INVOKE_MSI = 0x0080,
        /// <summary>
        /// 0x0101 includes the SLR_NO_UI bit 0x0001.
        /// </summary>
        SLR_NO_UI_WITH_MSG_PUMP = 0x0101,
        SLR_OFFER_DELETE_WITHOUT_FILE = 0x0200,
        SLR_KNOWNFOLDER = 0x0400,
        SLR_MACHINE_IN_LOCAL_TARGET = 0x0800,
        SLR_UPDATE_MACHINE_AND_SID = 0x1000
    }
}

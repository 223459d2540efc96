/*
 * Interop layouts for window composition: the data struct pairs an attribute with a pointer and
 * its byte size, and AccentPolicy and AccentState describe an accent;
 * WINDOWSTATE_ACCENTENABLEDGRADIENT aliases Gradient.
 */
using System;

namespace de.BrileTia.Core.Windows.WinAPI {
    public struct WindowCompositionAttributeData {
        public WindowCompositionAttribute Attribute;
        public IntPtr Data;
        public int SizeOfData;
    }
    public enum WindowCompositionAttribute {
        WCA_ACCENT_POLICY = 19
    }
    public struct AccentPolicy {
        public AccentState AccentState;
        public int AccentFlags;
        public int GradientColor;
        public int AnimationId;
    }
    public enum AccentState {
        Disabled = 0,
        Gradient = 1,
        WINDOWSTATE_ACCENTENABLEDGRADIENT = Gradient,
        TransparentGradient = 2,
        Blurbehind = 3,
        InvaludState = 4,
    }
}

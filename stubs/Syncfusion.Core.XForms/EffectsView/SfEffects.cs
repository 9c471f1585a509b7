// Stand-in for Syncfusion.XForms.EffectsView.SfEffects: the effects shown on touch.
using System;

namespace Syncfusion.XForms.EffectsView
{
    [Flags]
    public enum SfEffects
    {
        None = 0,
        Highlight = 1,
        Ripple = 2,
        Scale = 4,
        Selection = 8
    }
}

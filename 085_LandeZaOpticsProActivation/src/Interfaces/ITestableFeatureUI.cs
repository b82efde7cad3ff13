/*
 * Declares a UI component that shows a feature's start-demo dialog, owned by a native window
 * handle.
 */
using System;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    public interface ITestableFeatureUI : IFeatureUI
    {
        bool ShowStartDemoDialog( ITestableFeature testableFeature, IntPtr ownerHandle );
    }
}

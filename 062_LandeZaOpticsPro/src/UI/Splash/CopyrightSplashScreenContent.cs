using System;
using System.ComponentModel.Composition;
using System.Reflection;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.UI.Splash
{
    /// <summary>
    /// Shared creation policy makes the composition container reuse one instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CopyrightSplashScreenContent : ISplashScreenContent
    {
        public CopyrightSplashScreenContent()
        {
            Assembly executingAssembly = this.GetType().Assembly;
            AssemblyCopyrightAttribute copyrightAttribute = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(executingAssembly, typeof(AssemblyCopyrightAttribute));
            this.DisplayName = copyrightAttribute.Copyright;
        }

        #region ISplashScreenContent Members

        public string DisplayName { get; private set; }

        public bool Visible
        {
            get { return true; }
        }

        #endregion

        #region ISharedModule Members


        public int Order
        {
            // int.MaxValue is the largest Order any content can report.
            get { return int.MaxValue; }
        }

        #endregion

        #region IExtension Members

        public string Description
        {
            get { return null; }
        }

        #endregion

        #region ISharedModule Members


        public event Action Changed;

        #endregion
    }
}

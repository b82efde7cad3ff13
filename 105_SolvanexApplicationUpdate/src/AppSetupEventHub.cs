namespace Solvanex.ApplicationUpdate
{
    using System;
    using System.Linq;
    using PelveNex.Logger.Extension;
    using Solvanex.ApplicationUpdate.Interfaces;

    /// <summary>
    /// Base of the update programs' handlers. Squirrel starts each program with one setup argument
    /// (<c>--squirrel-install</c>, <c>--squirrel-updated</c>, <c>--squirrel-obsolete</c> or
    /// <c>--squirrel-uninstall</c> followed by the version, or <c>--squirrel-firstrun</c>); the hub
    /// reads it and calls the matching handler method, which a program overrides.
    /// </summary>
    public abstract class AppSetupEventHub : IAppSetupEventHub
    {
        public void HandleEvents()
        {
            this.HandleEvents(Environment.GetCommandLineArgs().Skip(1).ToArray());
        }

        /// <summary>
        /// Calls the handler of the setup argument; returns false when there is none.
        /// </summary>
        public bool HandleEvents(string[] arguments)
        {
            if (arguments.Length == 0)
            {
                return false;
            }

            if (arguments[0] == "--squirrel-firstrun")
            {
                this.OnFirstRun();
                return true;
            }

            Action<Version> handler;
            switch (arguments[0])
            {
                case "--squirrel-install": handler = this.OnInitialInstall; break;
                case "--squirrel-updated": handler = this.OnAppUpdate; break;
                case "--squirrel-obsolete": handler = this.OnAppObsoleted; break;
                case "--squirrel-uninstall": handler = this.OnAppUninstall; break;
                default: return false;
            }

            // Squirrel passes a semantic version ("1.2.3" or "1.2.3-beta"): the numeric part is kept.
            Version version;
            if (arguments.Length < 2 || !Version.TryParse(arguments[1].Split('-')[0], out version))
            {
                Log.Helper.ApplicationUpdate().Error("{0} needs a version", arguments[0]);
                return false;
            }

            Log.Helper.ApplicationUpdate().Debug("{0} {1}", arguments[0], version);
            handler(version);
            return true;
        }

        public virtual void OnInitialInstall(Version version)
        {
        }

        public virtual void OnAppUpdate(Version version)
        {
        }

        public virtual void OnAppObsoleted(Version version)
        {
        }

        public virtual void OnAppUninstall(Version version)
        {
        }

        public virtual void OnFirstRun()
        {
        }
    }
}

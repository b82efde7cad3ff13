using System;
using System.ComponentModel.Composition;

using PelveNex.Extensibility;

using PelveNex.Logger.Extension;

using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Image;

using PelveNex.Uri;

using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Caches;
using Solvanex.Preview.Interfaces.Factories;

using IAgent = PelveNex.CorrectionEngine.Interfaces.Agent.IAgent;

namespace Solvanex.Preview.Factories
{
    /// <summary>
    /// Creates instance of IAgent
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class AgentFactory : IAgentFactory, ISharedModule
    {
        /// <summary>
        /// Every agent this factory creates pulls its image from this one cache, so agents built
        /// for the same URI read through the same cache.
        /// </summary>
        private readonly IPreviewImagesCache imagesCache;

        /// <summary>
        /// Creates an instance of IAgentFactory.
        /// </summary>
        /// <param name="imagesCache">The IPreviewImagesCache to get the cached images from.</param>
        /// <exception cref="ArgumentNullException">imagesCache</exception>
        [ImportingConstructor()]
        internal AgentFactory(IPreviewImagesCache imagesCache)
        {
            if (imagesCache == null)
            {
                throw new ArgumentNullException("imagesCache");
            }

            this.imagesCache = imagesCache;
        }

        #region IAgentFactory overrides

        /// <summary>
        /// Creates an IAgent associated to an image file.
        /// </summary>
        /// <param name="imageUri">The image file URI.</param>
        /// <param name="profile">The associated profile.</param>
        /// <returns>The newly created IAgent.</returns>
        /// <exception cref="ArgumentNullException">imageUri</exception>
        public IAgent Create(IDopUri imageUri, IProfile profile)
        {
            if (imageUri == null)
            {
                throw new ArgumentNullException("imageUri");
            }

            // The URI goes into the log as a Windows path, which keeps log lines comparable with
            // file-system paths.
            Log.Helper.Preview().Debug("Creating Agent for {0}", imageUri.ToWindowsPath());
            // The cached image is fetched before the engine agent is built because the agent is
            // constructed around that image.
            ICachedImage cachedImage = imagesCache.GetImage(imageUri);
            IAgent result = new PelveNex.CorrectionEngine.Engine.Agent(cachedImage.Image);
            // A null profile is allowed here and leaves the agent with no profile applied.
            this.SetupProfile(result, profile, cachedImage.Image);
            return result;
        }

        #endregion

        #region Profile Setup

        /// <summary>
        /// Configure an agent with a given profile.
        /// </summary>
        /// <param name="agent">The agent to configure.</param>
        /// <param name="profile">The profile to configure the agent with.</param>
        /// <param name="image">The image the agent covers.</param>
        private void SetupProfile(IAgent agent, IProfile profile, IImage image)
        {
            if (profile != null)
            {
                // Profile data is loaded on demand, only when it is not already loaded, so a
                // profile shared between agents is loaded once.
                if (!profile.IsLoaded)
                {
                    profile.LoadData();
                }

                // A profile that does not validate against this image is skipped without error,
                // and the agent keeps running with no profile.
                if (profile.ValidateImage(image))
                {
                    Log.Helper.Preview().Debug("Applying profile {0} ({1})", profile.Id, profile.Description);
                    agent.SetProfile(profile);
                }
            }
        }

        #endregion
    }
}

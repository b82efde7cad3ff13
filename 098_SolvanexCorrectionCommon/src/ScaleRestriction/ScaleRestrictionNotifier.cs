namespace Solvanex.Correction.Common.ScaleRestriction
{
   using System;
   using System.ComponentModel.Composition;
   using PelveNex.Extensibility;

   /// <summary>
   /// Notifies the scale restriction
   /// </summary>
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class ScaleRestrictionNotifier : IScaleRestrictionNotifier, ISharedModule
   {
      #region Events
      /// <summary>
      /// Occurs when [scale restriction changed].
      /// </summary>
      public event Action<uint> ScaleChanged;
      #endregion

      #region IScaleRestrictionNotifier Members
      /// <summary>
      /// Gets the current scale.
      /// </summary>
      /// <value>
      /// The current scale.
      /// </value>
      public uint CurrentScale { get; private set; }


      /// <summary>
      /// Updates the scale.
      /// </summary>
      /// <param name="scale">The scale.</param>
      public void UpdateScale(uint scale)
      {
         // Every update raises the event, even when the scale is unchanged.
         this.CurrentScale = scale;
         this.RaiseScaleChanged();
      }
      #endregion

      /// <summary>
      /// Raises the scale changed notification
      /// </summary>
      private void RaiseScaleChanged()
      {
         // The handler is copied first so a subscriber removed on another thread between check and
         // call does not cause a null invocation.
         Action<uint> handler = this.ScaleChanged;
         if (handler != null)
         {
            handler(this.CurrentScale);
         }
      }
   }
}

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace Solvanex.UI.Behaviors
{
   /// <summary>
   /// Detect right-left handed setting to chose the relevant placement mode
   /// </summary>
   public class HandednessPlacementToolTipBehavior : Behavior<FrameworkElement>
   {
      protected override void OnAttached()
      {
         base.OnAttached();

         // True when the system setting for menus and popups to open on the left is on.
         if (SystemParameters.MenuDropAlignment)
         {
            var placementMode = ToolTipService.GetPlacement(AssociatedObject);

            switch (placementMode)
            {
               case PlacementMode.Right:
                  ToolTipService.SetPlacement(AssociatedObject, PlacementMode.Left);
                  break;

               case PlacementMode.Left:
                  ToolTipService.SetPlacement(AssociatedObject, PlacementMode.Right);
                  break;

               default:
                  // Any placement other than Left or Right is left unchanged.
                  break;
            }
         }
      }
   }
}

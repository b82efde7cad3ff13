namespace Solvanex.Correction.Common.Projection
{
   using System.ComponentModel.Composition;
   using LandeZa.OpticsPro.Interfaces.Projection;
   using PelveNex.CorrectionEngine.Interfaces.Coordinates;
   using PelveNex.CorrectionEngine.Settings.Interfaces;
   using PelveNex.Extensibility;

   /// <summary>
   /// Deal with projection of point in between two transformations
   /// </summary>
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class CoordinatesCorrection : ICoordinatesCorrection, ICorrectionDescriptor<ICoordinatesCorrection>, ISharedModule
   {
      /// <summary>
      /// Gets or sets the point converter.
      /// </summary>
      /// <value>
      /// The point converter.
      /// </value>
      public IPointCoordinatesConverter PointConverter { get; set; }

      /// <summary>
      /// Gets or sets the ellipse converter.
      /// </summary>
      /// <value>
      /// The ellipse converter.
      /// </value>
      public IEllipseCoordinatesConverter EllipseConverter { get; set; }
   }
}

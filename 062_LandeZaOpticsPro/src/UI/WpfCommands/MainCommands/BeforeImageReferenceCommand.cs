/*
 * Forwards a reference-file choice to the current frame: the command parameter must be a Tuple of
 * an item and a flag, and both parts are passed unchanged to SetReferenceFile.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Modules;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
  [ExportModuleType("BeforeImageReferenceCommand", typeof (BaseCommand)), PartCreationPolicy(CreationPolicy.Shared)]
  public class BeforeImageReferenceCommand : BaseCommand
  {
    private readonly ICurrentFrameController frameController;

    [ImportingConstructor]
    public BeforeImageReferenceCommand([NotNull] ICurrentFrameController frameController)
    {
      // A null controller fails at composition time rather than at the first execution.
      if (frameController == null)
        throw new ArgumentNullException("frameController");
      this.frameController = frameController;
    }

    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      Tuple<IDopItem, bool> tuple = e.Parameter as Tuple<IDopItem, bool>;
      // Any other parameter, including null, makes execution a silent no-op.
      if (tuple == null)
        return;
      this.frameController.CurrentFrame.SetReferenceFile(tuple.Item1, tuple.Item2);
    }
  }
}

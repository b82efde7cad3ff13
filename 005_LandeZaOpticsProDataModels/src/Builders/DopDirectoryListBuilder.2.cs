/*
 * Constructor half of the directory list builder: from the injected directory helper it creates
 * one factory, takes a random-order and an ordered collection factory from it, then hands itself
 * to a new update controller.
 */
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DataModels.Builders
{
    partial class DopDirectoryListBuilder
    {
        [ImportConstructor]
        DopDirectoryListBuilder([NotNull] IDirectoryHelper directoryHelper)
        {
            DirectoryListCollectionClassFactory classFactory = new DirectoryListCollectionClassFactory(directoryHelper);
            directoryRandomCollectionClassFactory = classFactory.CreateRandomCollectionClassFactory();
            directoryOrderedCollectionClassFactory = classFactory.CreateOrderedCollectionClassFactory();
            // Both factory fields are assigned first, so the controller receives a builder whose
            // factories are already set.
            imageDataProvider = new DopVersionHandlerUpdateController(this);
        }
    }
}

/*
 * Shows the activation dialog for a film pack feature by creating a new ActivationUI on each call
 * and returning its result.
 */
using System.Windows;
using LandeZa.OpticsPro.Activation.Interfaces;
using GalaSoft.MvvmLight.Messaging;

namespace LandeZa.OpticsPro.Activation.UI
{
    internal class ActivationFilmPackUI : IActivableFeatureUI
    {
        public bool ShowActivationDialog(IActivableFeature activableFeature, Window owner)
        {
            var activationUI = new ActivationUI();
            return activationUI.ShowActivationDialog(activableFeature, owner);
        }
    }
}

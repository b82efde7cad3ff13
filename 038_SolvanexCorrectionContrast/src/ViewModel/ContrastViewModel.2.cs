/*
 * Pairs the two contrast view models in one object; the constructor rejects null for either, so
 * both properties are set once it returns.
 */
using System;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Contrast.ViewModel
{
    public sealed class ContrastViewModel
    {
        public ContrastViewModel([NotNull] DopContrastViewModel dopContrastViewModel,
                                 [NotNull] FpContrastViewModel fpContrastViewModel)
        {
            if (dopContrastViewModel == null)
                throw new ArgumentNullException("dopContrastViewModel");
            if (fpContrastViewModel == null)
                throw new ArgumentNullException("fpContrastViewModel");

            DopContrastViewModel = dopContrastViewModel;
            FpContrastViewModel = fpContrastViewModel;
        }

        /// <summary>
        /// The private setters keep the pair fixed after construction.
        /// </summary>
        public DopContrastViewModel DopContrastViewModel { get; private set; }
        public FpContrastViewModel FpContrastViewModel { get; private set; }
    }
}

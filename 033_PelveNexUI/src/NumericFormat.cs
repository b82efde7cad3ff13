/*
 * Two-member enum telling integer numeric format apart from decimal.
 */
using System;

namespace PelveNex.UI
{
    public enum NumericFormat
    {
        Integer,
        Decimal
    }
}

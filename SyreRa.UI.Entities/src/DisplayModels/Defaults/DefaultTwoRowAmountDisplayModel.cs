/*
 * Two-row item adding an amount and a temporary guid, neither of them observable.
 */
using System;

namespace SyreRa.UI.Entities.DisplayModels.Defaults
{
    public class DefaultTwoRowAmountDisplayModel : DefaultTwoRowDisplayModel
    {
        public decimal Amount { get; set; }

        public Guid TemporaryGuid { get; set; }

    }
}

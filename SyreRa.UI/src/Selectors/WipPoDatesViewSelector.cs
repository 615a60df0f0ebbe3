namespace SyreRa.UI.Selectors
{
    /// <summary>
    /// The view of a model's work-in-progress and purchase-order dates: shows its model through
    /// ItemTemplate, as ModelComboboxViewSelector does.
    /// </summary>
    public class WipPoDatesViewSelector : ModelComboboxViewSelector
    {
    }
}

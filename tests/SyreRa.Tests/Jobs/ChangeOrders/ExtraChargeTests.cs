/*
 * Covers the extra-charge page of draft change order 3, which edits a fee or a tax depending on
 * the bool handed to the editor's command. OpenAsync signs in, opens the draft's editor and then
 * the charge page, and waits until both have loaded. The tests then fill the page and save through
 * the editor, checking the server's Store; reopen a tax kept as a fixed amount; or try to leave a
 * half-filled charge and read which fields the validation message names.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using SyreRa.Api;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.PageModels.Settings;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Pages.Settings;
using Xunit;

namespace SyreRa.Tests.Jobs.ChangeOrders
{
    [Collection("Jobs")]
    public class ExtraChargeTests
    {
        /// <summary>
        /// Opens draft change order 3 and its extra charge (a fee) or tax page.
        /// </summary>
        static async Task<(AddEditChangeOrderPageViewModel, COAddEditExtraChargePageViewModel)> OpenAsync(AppRun run, bool fee)
        {
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            var list = Open.Vm<ChangeOrderListPageViewModel>(await Open.ChangeOrderListAsync(run, 10));
            var editor = Open.Vm<AddEditChangeOrderPageViewModel>(await Open.TapAsync<AddEditChangeOrderPage>(run, list.NavigateToChangeOrderDetails, list.ChangeOrderList.SelectMany(g => g).First(r => r.ItemId == 3)));
            // The editor's commands are used only after LoadCompleted and a loaded name, so they
            // run against the loaded draft.
            Assert.True(await Open.WaitAsync(() => editor.LoadCompleted && !string.IsNullOrEmpty(editor.DisplayModel.Name)));
            // The bool is the command's parameter: true opens a fee, false a tax.
            var charge = Open.Vm<COAddEditExtraChargePageViewModel>(await Open.TapAsync<COAddEditExtraChargePage>(run, editor.NavigateToAddExtraChargePage, fee));
            // Charge types arrive only with budget tracking on; the wait also ends when tracking
            // is off, the case where no charge type is asked for.
            Assert.True(await Open.WaitAsync(() => charge.AvailableChargeTypes.Any() || !charge.IsBudgetTrackingOn));
            return (editor, charge);
        }

        [Fact]
        public async Task AFeeWithItsChargeTypeAndAccountingCodeIsSavedOnTheChangeOrder()
        {
            using var run = new AppRun();
            var (editor, charge) = await OpenAsync(run, true);
            charge.Description = "Permit fee";
            charge.ClientPrice = 250;
            charge.SelectedChargeType = charge.AvailableChargeTypes.First();
            // The accounting code is chosen on its own settings page; choosing "Electrical" is
            // expected to return to the charge page.
            var codes = Open.Vm<AccountSettingsPageViewModel>(await Open.TapAsync<AccountingSettingsPage>(run, charge.NavigateToAccountingCodeSettingsPage));
            Assert.True(await Open.WaitAsync(() => codes.SelectableItems.Any()));
            codes.UpdateSelectedAccountingSetting.Execute(codes.SelectableItems.First(i => i.Description == "Electrical"));
            await run.WaitForPageAsync<COAddEditExtraChargePage>();

            // The charge is carried back to the editor, and the draft is then saved, which returns
            // to the list.
            charge.PopOutToAddEditChangeOrder.Execute(null);
            await run.WaitForPageAsync<AddEditChangeOrderPage>();
            editor.SaveDraft.Execute(null);
            await run.WaitForPageAsync<ChangeOrderListPage>();

            // Store is the test server's data; the saved change order is looked up by
            // ChangeOrderOId 3.
            var stored = run.Server.Services.GetRequiredService<Store>().Find("changeOrders", "ChangeOrderOId", 3);
            // The save reaches the server after the list appears, so the amount is polled before
            // the other fields are read.
            Assert.True(await Open.WaitAsync(() => (decimal?)stored["ExtraChargeAmount"] == 250m));
            Assert.Equal("Permit fee", (string)stored["ExtraChargeDescription"]);
            // 200 and 1 are the ids the sample gives the Electrical code and the first charge
            // type.
            Assert.Equal(200, (int)stored["ExtraChargeCostCodeId"]);
            Assert.Equal(1, (int)stored["ExtraChargeTypeAssociationId"]);
        }

        [Fact]
        public async Task ATaxKeptAsAnAmountReopensWithThatAmountAsItsTotal()
        {
            // Change order 3 gets a tax with a fixed amount of 45 and a rate of 0.
            using var run = new AppRun(data => { data["changeOrders"][2]["TaxName"] = "Sales tax"; data["changeOrders"][2]["TaxAmount"] = 45; data["changeOrders"][2]["TaxRate"] = 0; });
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            var list = Open.Vm<ChangeOrderListPageViewModel>(await Open.ChangeOrderListAsync(run, 10));
            var editor = Open.Vm<AddEditChangeOrderPageViewModel>(await Open.TapAsync<AddEditChangeOrderPage>(run, list.NavigateToChangeOrderDetails, list.ChangeOrderList.SelectMany(g => g).First(r => r.ItemId == 3)));
            Assert.True(await Open.WaitAsync(() => editor.LoadCompleted && !string.IsNullOrEmpty(editor.DisplayModel.Name)));

            // false opens the tax, and the edit command opens the existing charge rather than a
            // new one.
            var tax = Open.Vm<COAddEditExtraChargePageViewModel>(await Open.TapAsync<COAddEditExtraChargePage>(run, editor.NavigateToEditExtraChargePage, false));
            Assert.True(await Open.WaitAsync(() => tax.LoadCompleted && tax.Description == "Sales tax"));

            // With a zero rate and a stored amount, the page picks amount calculation and totals
            // 45, not 0% of the subtotal.
            Assert.True(tax.IsAmountCalculationSelected);
            Assert.Equal(45m, tax.ExtraChargeTotal);
        }

        /// <summary>
        /// Each row gives budget tracking, fee or tax, the fields the message must name and those
        /// it must not. With tracking a fee lacks description, client price and accounting code; a
        /// tax lacks description and code; without tracking only the description is asked for.
        /// </summary>
        [Theory]
        [InlineData(true, true, new[] { "Description", "Client price", "Accounting code" }, new[] { "Charge type" })]
        [InlineData(true, false, new[] { "Description", "Accounting code" }, new[] { "Client price", "Charge type" })]
        [InlineData(false, true, new[] { "Description" }, new[] { "Client price", "Charge type", "Accounting code" })]
        public async Task AChargeWithOnlyItsTypeChosenNamesWhatItLacks(bool budgetTracking, bool fee, string[] named, string[] notNamed)
        {
            // UsesCostCodes on the contractor's estimate is what turns budget tracking on or off
            // for this run.
            using var run = new AppRun(data => data["contractors"][0]["Estimate"]["UsesCostCodes"] = budgetTracking);
            var (_, charge) = await OpenAsync(run, fee);
            // A charge type is chosen only where types are offered, so it never appears among the
            // missing fields.
            if (budgetTracking)
                charge.SelectedChargeType = charge.AvailableChargeTypes.First();

            charge.PopOutToAddEditChangeOrder.Execute(null);

            // Open.Shown collects the messages shown to the user; the last one with this heading
            // is the validation message.
            Assert.True(await Open.WaitAsync(() => Open.Shown.Any(s => s.Contains("Please fill in the following:"))));
            string message = Open.Shown.Last(s => s.Contains("Please fill in the following:"));
            // Each missing field is listed after a "● " bullet, so the bullet plus the name marks
            // it as named.
            Assert.All(named, n => Assert.Contains("● " + n, message));
            Assert.All(notNamed, n => Assert.DoesNotContain("● " + n, message));
            // A failed validation keeps the charge page open.
            Assert.IsType<COAddEditExtraChargePage>(run.CurrentPage);
        }
    }
}

using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using SyreRa.Api;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.PageModels.Shared;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Pages.Shared;
using Xunit;

namespace SyreRa.Tests.Jobs.ChangeOrders
{
    [Collection("Jobs")]
    public class AddEditChangeOrderTests
    {
        static async Task<ChangeOrderListPageViewModel> ListAsync(AppRun run)
        {
            await run.SignInAsync<MainTabPage>("dana@harborline.example", "build-it");
            return Open.Vm<ChangeOrderListPageViewModel>(await Open.ChangeOrderListAsync(run, 10));
        }

        static async Task<AddEditChangeOrderPageViewModel> EditorAsync(AppRun run, System.Windows.Input.ICommand command, object parameter = null)
        {
            var editor = Open.Vm<AddEditChangeOrderPageViewModel>(await Open.TapAsync<AddEditChangeOrderPage>(run, command, parameter));
            Assert.True(await Open.WaitAsync(() => !string.IsNullOrEmpty(editor.DisplayModel.Name)));
            return editor;
        }

        static async Task PickApproversAsync(AppRun run, AddEditChangeOrderPageViewModel editor, params int[] userIds)
        {
            var picker = Open.Vm<DefaultOneRowMultiSelectableItemsListPageViewModel>(await Open.TapAsync<DefaultOneRowMultiSelectableItemsListPage>(run, editor.NavigateToSelectableApprovalsPage));
            Assert.True(await Open.WaitAsync(() => picker.DisplayList.Any()));
            foreach (var item in picker.DisplayList.SelectMany(g => g).Where(i => userIds.Contains(i.TypeId)))
                picker.HandleListItemSelected.Execute(item);
            picker.HandleDoneToolbarSelected.Execute(null);
            await run.WaitForPageAsync<AddEditChangeOrderPage>();
        }

        static JObject Stored(AppRun run, int id) => run.Server.Services.GetRequiredService<Store>().Find("changeOrders", "ChangeOrderOId", id);

        [Fact]
        public async Task ANewChangeOrderIsReleasedToItsApproversAndADraftIsEditedThenDeleted()
        {
            using var run = new AppRun(data =>
            {
                data["projects"][0]["CurrencySymbol"] = "£";
                data["changeOrders"][2]["ChangeOrderLineItemList"] = JArray.FromObject(new[] { new { ChangeOrderLineItemId = 4, Name = "Stain", Category = "Finishes", Price = 300 }, new { ChangeOrderLineItemId = 5, Name = "Sealer", Category = "Finishes", Price = 150 } });
            });
            var list = await ListAsync(run);

            var editor = await EditorAsync(run, list.AddChangeOrder);
            Assert.Equal("Change Order #4", editor.DisplayModel.Name);
            await PickApproversAsync(run, editor, 1, 3);
            editor.ReleaseChangeOrder.Execute(null);

            var details = Open.Vm<ChangeOrderDetailsPageViewModel>(await run.WaitForPageAsync<ChangeOrderDetailsPage>());
            Assert.True(await Open.WaitAsync(() => details.CanUserApproveOrDeclineChangeOrder));
            Assert.Equal(2, (int)Stored(run, 4)["ChangeOrderStatus"]);
            Assert.Equal(new[] { 1, 3 }, Stored(run, 4)["ApprovalList"].Select(a => (int)a["UserOId"]).OrderBy(i => i));

            run.Activity.OnBackPressed();
            list = Open.Vm<ChangeOrderListPageViewModel>(await run.WaitForPageAsync<ChangeOrderListPage>());
            editor = await EditorAsync(run, list.NavigateToChangeOrderDetails, list.ChangeOrderList.SelectMany(g => g).First(r => r.ItemId == 3));
            string Line(string name) => run.CurrentPage.Descendants().OfType<SyreRa.Components.RowDisplays.DefaultTwoRowDisplay>().FirstOrDefault(r => r.PrimaryText == name)?.DecorationText;
            await AppRun.Until(() => Line("Stain") == "£300.00" && Line("Sealer") == "£150.00", "The draft's lines with their amounts");
            editor.DisplayModel.Name = "Change Order #3 - Deck stain and seal";
            editor.SaveDraft.Execute(null);
            list = Open.Vm<ChangeOrderListPageViewModel>(await run.WaitForPageAsync<ChangeOrderListPage>());
            Assert.Equal("Change Order #3 - Deck stain and seal", (string)Stored(run, 3)["Name"]);

            editor = await EditorAsync(run, list.NavigateToChangeOrderDetails, list.ChangeOrderList.SelectMany(g => g).First(r => r.ItemId == 3));
            ((Acr.UserDialogs.UserDialogs)Acr.UserDialogs.UserDialogs.Instance).Answers.Enqueue(true);
            editor.DeleteDraftChangeOrder.Execute(null);
            await run.WaitForPageAsync<ChangeOrderListPage>();
            Assert.True(await Open.WaitAsync(() => Stored(run, 3) == null));
        }

        [Theory]
        [InlineData(false, "Permit fee", 250)]
        [InlineData(true, "Sales tax", 80)]
        public async Task ANamedChangeOrderWithATaxOrAFeeIsReleasedWithTheTotalAsEntered(bool tax, string charge, int amount)
        {
            using var run = new AppRun(data => data["contractors"][0]["Estimate"]["UsesCostCodes"] = false);
            var editor = await EditorAsync(run, (await ListAsync(run)).AddChangeOrder);
            run.Type("changeOrderNameEntry", "Change Order #4 - " + charge);
            run.Tap(tax ? "addTaxAction" : "addExtraChargeAction");
            var form = Open.Vm<COAddEditExtraChargePageViewModel>(await run.WaitForPageAsync<COAddEditExtraChargePage>());
            form.Description = charge;
            if (tax)
            {
                form.SelectedTaxCalculation = form.TaxCalculations.First(t => t.Description == "Amount tax type");
                form.TaxAmount = amount;
            }
            else
                form.ClientPrice = amount;
            form.PopOutToAddEditChangeOrder.Execute(null);
            await run.WaitForPageAsync<AddEditChangeOrderPage>();
            await PickApproversAsync(run, editor, 1);
            run.Tap("releaseChangeOrderAction");

            var details = Open.Vm<ChangeOrderDetailsPageViewModel>(await run.WaitForPageAsync<ChangeOrderDetailsPage>());
            Assert.True(await Open.WaitAsync(() => details.DisplayModel.ChangeOrderTotalAmount == amount), details.DisplayModel.ChangeOrderTotalAmount.ToString());
            Assert.Equal("Change Order #4 - " + charge, (string)Stored(run, 4)["Name"]);
            Assert.Equal(2, (int)Stored(run, 4)["ChangeOrderStatus"]);
        }

        [Theory]
        [InlineData("", false, "A title is required.")]
        [InlineData("Change Order #4", true, "Select at least one team member to approve.")]
        public async Task ABlankNameOrAReleaseWithoutATeamMemberApproverShowsItsMessage(string name, bool release, string message)
        {
            using var run = new AppRun();
            var list = await ListAsync(run);
            var editor = await EditorAsync(run, list.AddChangeOrder);
            await PickApproversAsync(run, editor, 3);

            editor.DisplayModel.Name = name;
            (release ? editor.ReleaseChangeOrder : editor.SaveDraft).Execute(null);

            Assert.True(await Open.WaitAsync(() => Open.Shown.Any(s => s.Contains(message))), string.Join("|", Open.Shown));
            Assert.IsType<AddEditChangeOrderPage>(run.CurrentPage);
            Assert.Null(Stored(run, 4));
        }
    }
}

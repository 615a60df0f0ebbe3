/*
 * Exercises the schedule editor's assignee, move and predecessor flows against seeded data, then
 * reads the stored task records to see what was saved. Each test opens a task's details and steps
 * into the assignee, move or predecessor pages through their commands or taps. It waits on model
 * state between steps because every page loads asynchronously. Confirmation dialogs are answered
 * ahead of time by queueing replies on the dialog service, and each prompt consumes one queued
 * reply.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyreRa.Components.RowDisplays;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Pages.MainTabs.Projects.Schedule;
using SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks;
using Xamarin.Forms;
using Xunit;

namespace SyreRa.Tests.Jobs.Schedule
{
    [Collection("Jobs")]
    public class ScheduleAssigneesAndPredecessorsTests
    {
        [Fact]
        public async Task AnAddedAssigneeAndANewAnchorAreSavedWithTheTask()
        {
            // Adds a contact user (id 9) to the seeded users so the assignee page offers a contact
            // alongside the contractor.
            using var run = new AppRun(data => { ScheduleTaskTests.Dated(data); ((JArray)data["users"]).Add(JObject.FromObject(new { UserOId = 9, ContractorId = 1, CoConUserType = "Contact", FirstName = "Morgan", LastName = "Hale" })); });
            var details = await ScheduleTaskTests.DetailsAsync(run, "Drywall");
            details.NavigateToAddEditScheduleTask.Execute(null);
            var edit = await run.ModelAsync<AddEditScheduleTaskPage, AddEditScheduleTaskPageViewModel>();
            // Before any move, the editor names the task right above Drywall in the sequence.
            Assert.Equal("2 Electrical rough-in", edit.MoveAboveOrBelowTaskName);

            edit.NavigateToEditAssignees.Execute(null);
            var assignees = await run.ModelAsync<EditScheduleTaskAssigneesPage, EditScheduleTaskAssigneesPageViewModel>();
            await ScheduleOpen.Until(() => assignees.AssignableUserList.SelectMany(g => g).Any(u => u.Description == "Ace Electric"));
            // The contractor entry (stored as assignee id 4) is picked through the command, and
            // the contact is picked with a row tap on the page's list.
            assignees.AssigneeSelected.Execute(assignees.AssignableUserList.SelectMany(g => g).First(u => u.Description == "Ace Electric"));
            Rows.Tap(Rows.Of(run.CurrentPage.Descendants().OfType<ListView>().First()).Cast<DefaultOneRowDisplay>().First(r => r.PrimaryText == "Morgan Hale"));
            assignees.PopoutToEditSchedule.Execute(null);
            await run.WaitForPageAsync<AddEditScheduleTaskPage>();
            await ScheduleOpen.Until(() => edit.AssignedUsers.Any(u => u.Description == "Ace Electric") && edit.AssignedUsers.Any(u => u.Description == "Morgan Hale"));

            edit.NavigateToMoveScheduleTaskSequencePage.Execute(null);
            var move = await run.ModelAsync<MoveScheduleTaskSequencePage, MoveScheduleTaskSequencePageViewModel>();
            await ScheduleOpen.Until(() => move.ScheduleTasksList.Count == 2);
            // Foundation (id 100) is selected through the command path here, while the move tests
            // cover the row-tap path.
            move.HandleScheduleTaskSelected.Execute(move.ScheduleTasksList.First(t => t.ItemId == 100));
            move.NavigateToAddEditScheduleTask.Execute(null);
            await run.WaitForPageAsync<AddEditScheduleTaskPage>();
            await ScheduleOpen.Until(() => edit.MoveAboveOrBelowTaskName?.Contains("Foundation") == true);

            edit.SaveScheduleTask.Execute(null);
            // The test waits for the assignment to be stored first, so the sequence and the
            // contact's type are read only after that save has landed.
            await ScheduleOpen.Until(() => ScheduleTaskTests.Stored(run, 102)["TaskAssignmentList"].Any(a => (int)a["AssigneeOId"] == 4));
            Assert.Equal(2, (int)ScheduleTaskTests.Stored(run, 102)["SequenceNumber"]);
            // The contact user was seeded with the "Contact" user type, so its assignment is
            // stored with UserType.Contact.
            Assert.Equal(UserType.Contact, ScheduleTaskTests.Stored(run, 102)["TaskAssignmentList"].First(a => (int)a["AssigneeOId"] == 9)["AssigneeType"].ToObject<UserType>());
        }

        [Fact]
        public async Task TappingAnAssigneesMarkConfirmsOrUnconfirmsItAndDoneKeepsIt()
        {
            // Index 1 is Electrical rough-in (id 101), and its first assignment is set confirmed
            // so the two assignees start in opposite states.
            using var run = new AppRun(data => { ScheduleTaskTests.Dated(data); data["scheduleTasks"][1]["TaskAssignmentList"][0]["IsConfirmed"] = true; });
            var details = await ScheduleTaskTests.DetailsAsync(run, "Electrical rough-in");
            details.NavigateToAddEditScheduleTask.Execute(null);
            await run.ModelAsync<AddEditScheduleTaskPage, AddEditScheduleTaskPageViewModel>();
            DefaultOneRowDisplay Row(string name) => run.CurrentPage.Descendants().OfType<DefaultOneRowDisplay>().First(r => r.PrimaryText == name);
            // The assignee rows must have rendered before their images are read.
            await ScheduleOpen.Until(() => run.CurrentPage.Descendants().OfType<DefaultOneRowDisplay>().Distinct().Count() == 3);
            Assert.Equal("Confirmed.png Unconfirmed.png", Row("Ace Electric").RightImageSource + " " + Row("Sam Okafor").RightImageSource);

            // Tapping the right image, not the row, toggles confirmation, so each mark flips: one
            // becomes confirmed and the other unconfirmed.
            Rows.Tap(Row("Sam Okafor").FindByName<View>("RightImage"));
            Rows.Tap(Row("Ace Electric").FindByName<View>("RightImage"));
            await ScheduleOpen.Until(() => Row("Sam Okafor").RightImageSource == "Confirmed.png" && Row("Ace Electric").RightImageSource == "Unconfirmed.png");

            // The save item is found by its automation id because the page has more than one
            // toolbar item.
            AppRun.OnMain(() => ((IMenuItemController)run.CurrentPage.ToolbarItems.Single(t => t.AutomationId == "saveScheduleTaskToolbarItem")).Activate());
            await ScheduleOpen.Until(() => ScheduleTaskTests.Stored(run, 101)["TaskAssignmentList"].Any(a => (int)a["AssigneeOId"] == 2 && (bool?)a["IsConfirmed"] == true));
            // Assignee 4 started confirmed and was tapped, so it is saved as unconfirmed.
            Assert.False((bool?)ScheduleTaskTests.Stored(run, 101)["TaskAssignmentList"].First(a => (int)a["AssigneeOId"] == 4)["IsConfirmed"]);
        }

        [Fact]
        public async Task APredecessorIsAddedWithLagAndAnOldOneTurnsIntoALead()
        {
            using var run = new AppRun(ScheduleTaskTests.Dated);
            var details = await ScheduleTaskTests.DetailsAsync(run, "Drywall");
            details.NavigateToAddPredecessor.Execute(null);
            var add = await run.ModelAsync<NewAddScheduleTaskPredecessorPage, NewAddScheduleTaskPredecessorPageViewModel>();
            await ScheduleOpen.Until(() => add.ScheduleTasksList.Any());
            // Drywall already links from Electrical rough-in, so only Foundation is offered as a
            // new predecessor.
            Assert.Equal(new[] { "1 - Foundation" }, add.ScheduleTasksList.Select(t => t.FirstLabelText));
            add.NavigateToEditPredecessor.Execute(add.ScheduleTasksList[0]);
            var lag = await run.ModelAsync<NewEditScheduleTaskPredecessorPage, NewEditScheduleTaskPredecessorPageViewModel>();
            // Two days of lag are stored as Lag 2 on the link from task 100.
            lag.Days = 2;
            lag.UpdatePredecessor.Execute(null);
            await ScheduleOpen.Until(() => ScheduleTaskTests.Stored(run, 102)["PredecessorList"].Any(p => (int)p["FromTaskOId"] == 100 && (int)p["Lag"] == 2));

            await run.WaitForPageAsync<NewScheduleTaskDetailsPage>();
            // The details must reload with both links and stop being busy before the older link is
            // picked.
            await ScheduleOpen.Until(() => details.ScheduleTaskPredecessorDisplayList.Count == 2 && !details.IsBusy);
            details.NavigateToEditPredecessor.Execute(details.ScheduleTaskPredecessorDisplayList.First(p => p.FirstLabelText.Contains("Electrical")));
            var lead = await run.ModelAsync<NewEditScheduleTaskPredecessorPage, NewEditScheduleTaskPredecessorPageViewModel>();
            // An existing link can be removed, so its delete button shows.
            Assert.True(lead.IsDeletePredecessorButtonVisible);
            lead.Days = 1;
            // Entry 1 of the lag/lead source turns the days into a lead, so 1 day is stored as Lag
            // -1.
            lead.SelectedLagLeadType = lead.PredecessorLagLeadSource[1];
            lead.UpdatePredecessor.Execute(null);
            await ScheduleOpen.Until(() => ScheduleTaskTests.Stored(run, 102)["PredecessorList"].Any(p => (int)p["FromTaskOId"] == 101 && (int)p["Lag"] == -1));
        }

        [Fact]
        public async Task ALinkAddedToATaskWithoutPredecessorsGetsAnIdAndCanBeDeleted()
        {
            // Drywall's record (index 2) loses its PredecessorList key entirely, so a missing list
            // is tested rather than an empty one.
            using var run = new AppRun(data => { ScheduleTaskTests.Dated(data); ((JObject)data["scheduleTasks"][2]).Remove("PredecessorList"); });
            var details = await ScheduleTaskTests.DetailsAsync(run, "Drywall");
            Assert.Empty(details.ScheduleTaskPredecessorDisplayList);
            // The add is reached by tapping the page's action through its automation id rather
            // than by running the command.
            run.Tap("addPredecessorAction");
            var add = await run.ModelAsync<NewAddScheduleTaskPredecessorPage, NewAddScheduleTaskPredecessorPageViewModel>();
            await ScheduleOpen.Until(() => add.ScheduleTasksList.Any(t => t.FirstLabelText == "1 - Foundation"));
            add.NavigateToEditPredecessor.Execute(add.ScheduleTasksList.First(t => t.FirstLabelText == "1 - Foundation"));
            (await run.ModelAsync<NewEditScheduleTaskPredecessorPage, NewEditScheduleTaskPredecessorPageViewModel>()).UpdatePredecessor.Execute(null);
            // The null-conditional is needed because the key stays absent until the save writes a
            // list.
            await ScheduleOpen.Until(() => ScheduleTaskTests.Stored(run, 102)["PredecessorList"]?.Any(p => (int)p["FromTaskOId"] == 100) == true);
            // The saved link must come back with a positive PredecessorId.
            Assert.True((int)ScheduleTaskTests.Stored(run, 102)["PredecessorList"][0]["PredecessorId"] > 0);

            await run.WaitForPageAsync<NewScheduleTaskDetailsPage>();
            await ScheduleOpen.Until(() => details.ScheduleTaskPredecessorDisplayList.Count == 1 && !details.IsBusy);
            details.NavigateToEditPredecessor.Execute(details.ScheduleTaskPredecessorDisplayList.Single());
            var edit = await run.ModelAsync<NewEditScheduleTaskPredecessorPage, NewEditScheduleTaskPredecessorPageViewModel>();
            Assert.True(edit.IsDeletePredecessorButtonVisible);
            ((Acr.UserDialogs.UserDialogs)Acr.UserDialogs.UserDialogs.Instance).Answers.Enqueue(true);
            // The queued true answers the confirmation that the delete raises, so the link is
            // removed.
            run.Tap("deletePredecessorAction");
            await ScheduleOpen.Until(() => !ScheduleTaskTests.Stored(run, 102)["PredecessorList"].Any());
        }

        [Fact]
        public async Task RemovingAPredecessorAsksFirstAndSavesOnlyWhenConfirmed()
        {
            using var run = new AppRun(ScheduleTaskTests.Dated);
            var details = await ScheduleTaskTests.DetailsAsync(run, "Electrical rough-in");
            details.NavigateToEditPredecessor.Execute(details.ScheduleTaskPredecessorDisplayList.Single());
            var edit = await run.ModelAsync<NewEditScheduleTaskPredecessorPage, NewEditScheduleTaskPredecessorPageViewModel>();
            var dialogs = (Acr.UserDialogs.UserDialogs)Acr.UserDialogs.UserDialogs.Instance;

            // A queued false declines the prompt. The drained queue shows the prompt was asked,
            // and the single link stays.
            dialogs.Answers.Enqueue(false);
            edit.DeletePredecessor.Execute(null);
            await ScheduleOpen.Until(() => dialogs.Answers.Count == 0);
            Assert.Single(ScheduleTaskTests.Stored(run, 101)["PredecessorList"]);

            // A true reply lets the second delete remove the link.
            dialogs.Answers.Enqueue(true);
            edit.DeletePredecessor.Execute(null);
            await ScheduleOpen.Until(() => !ScheduleTaskTests.Stored(run, 101)["PredecessorList"].Any());
        }
    }
}

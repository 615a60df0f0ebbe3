// Stand-in for the back-end server's BudgetedHours controller: budgeted hours of a project against
// the hours logged on the time clock.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Requests.Projects;
using SyreRa.Core.Entities.Requests.Projects.Hours;
using SyreRa.Core.Entities.Responses.Projects.Hours;

namespace SyreRa.Api.Controllers
{
    /// <summary>
    /// Routes of BudgetedHours/. Budget hours are kept in "budgetHours" (BudgetHourDetails with
    /// ProjectId); actual hours are the time entries on the project with the same cost code.
    /// </summary>
    public static class BudgetedHoursController
    {
        const string H = "BudgetedHours/";

        /// <summary>
        /// Maps the controller's routes.
        /// </summary>
        public static void Map(WebApplication app)
        {
            app.Post<ProjectBaseRequest>(H + "GetBudgetHoursToActuals", (r, c) =>
            {
                c.Project(r.ProjectId);
                bool canView = c.IsContractorUser && c.Permissions.CanViewFinancials;
                var hours = new BudgetHoursToActuals();
                if (canView)
                {
                    hours.BudgetHourList = c.Store.Where("budgetHours", h => Store.Int(h, "ProjectId") == r.ProjectId).Select(h =>
                    {
                        BudgetHourDetails line = h.ToObject<BudgetHourDetails>();
                        line.ActualHours = Math.Round(c.Store.Where("timeEntries", e => Store.Int(e, "ProjectId") == r.ProjectId && Store.Int(e, "CostCodeId") == line.CostCodeId)
                            .Sum(e => (decimal)TimeEntryController.LoggedMilliseconds(e)) / 3600000m, 2);
                        if (line.RevisedHours == 0) line.RevisedHours = line.OriginalHours;
                        line.RemainingHours = line.RevisedHours - line.ActualHours;
                        return line;
                    }).ToList();
                    hours.ActualHoursTotal = hours.BudgetHourList.Sum(l => l.ActualHours);
                    hours.OriginalHoursTotal = hours.BudgetHourList.Sum(l => l.OriginalHours);
                    hours.RevisedHoursTotal = hours.BudgetHourList.Sum(l => l.RevisedHours);
                    hours.RemainingHoursTotal = hours.BudgetHourList.Sum(l => l.RemainingHours);
                }

                return new BudgetHoursToActualsResponse { CanViewBudgetHoursToActuals = canView, BudgetHoursToActuals = hours };
            });

            app.Post<UpdateBudgetHourRequest>(H + "UpdateBudgetHour", (r, c) =>
            {
                // The app knows -3201 (the project is archived) and -2001 (any other refusal).
                if (ProjectsController.Status(c.Project(r.ProjectId)) == ProjectStatus.Archived) return Replies.Failed(-3201);
                BudgetHourDetails hour = r.BudgetHour;
                if (hour == null || !c.IsContractorUser || !c.Permissions.CanEditFinancials || hour.RevisedHours < 0 || hour.OriginalHours < 0) return Replies.Failed(-2001);
                JObject stored = hour.BudgetHourId > 0 ? c.Store.Find("budgetHours", "BudgetHourId", hour.BudgetHourId) : null;
                if (hour.BudgetHourId > 0 && (stored == null || Store.Int(stored, "ProjectId") != r.ProjectId)) return Replies.Failed(-2001);
                if (stored == null)
                {
                    hour.CreatedDate = DateTime.Now;
                    hour.CreatedByUserId = c.UserId;
                }

                return Replies.Ok(Store.Int(c.Store.Save("budgetHours", "BudgetHourId", hour, new { r.ProjectId }), "BudgetHourId"));
            });
        }
    }
}

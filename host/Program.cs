// Plays Android's part for the app on this machine: it creates the launcher activity, drives its
// lifecycle as the OS would, passes the user's taps and typing on to the page on screen, and prints
// which page is on screen as it changes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using SyreRa.Android;
using Xamarin.Forms;

namespace SyreRa.Host
{
    public static class Program
    {
        public static void Main()
        {
            var activity = new MainActivity { Intent = new Intent(Intent.ActionMain) };
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();

            Page shown = null;
            using var watch = new Timer(_ =>
            {
                Page page = CurrentPage();
                if (page != null && page != shown)
                {
                    shown = page;
                    Console.WriteLine($"[screen] {page.GetType().Name} {page.Title}".TrimEnd());
                }
            }, null, 0, 250);

            Console.WriteLine("Commands: type <automationId> <text> | tap <automationId> | back | quit");
            string line;
            while ((line = Console.ReadLine()) != null && line != "quit")
            {
                string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                    continue;
                if (parts[0] == "back")
                {
                    activity.OnBackPressed();
                    continue;
                }

                Element element = parts.Length > 1 ? Find(CurrentPage(), parts[1]) : null;
                if (parts[0] == "type" && element is InputView input)
                    input.Text = parts.Length > 2 ? parts[2] : string.Empty;
                else if (parts[0] == "tap" && element is Button button)
                    ((IButtonController)button).SendClicked();
                else if (parts[0] == "tap" && element is View view)
                    foreach (TapGestureRecognizer tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                        tap.SendTapped(view);
                else
                    Console.WriteLine($"Nothing to {parts[0]} named '{(parts.Length > 1 ? parts[1] : "")}' on this screen.");
            }

            activity.PerformPause();
            activity.PerformStop();
            activity.PerformDestroy();
        }

        /// <summary>
        /// The page the user sees: the top modal page or the main page, down through navigation and
        /// tabbed pages.
        /// </summary>
        private static Page CurrentPage()
        {
            Page page = Application.Current?.MainPage;
            if (page?.Navigation.ModalStack.Count > 0)
                page = page.Navigation.ModalStack.Last();

            while (page is IPageContainer<Page> container && container.CurrentPage != null)
                page = container.CurrentPage;
            return page;
        }

        private static Element Find(Element root, string automationId)
        {
            if (root == null)
                return null;
            if (root.AutomationId == automationId)
                return root;

            IEnumerable<Element> children = ((IElementController)root).LogicalChildren;
            return children.Select(child => Find(child, automationId)).FirstOrDefault(found => found != null);
        }
    }
}

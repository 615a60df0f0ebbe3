/*
 * Implements Xamarin.Forms INavigation over two lists, one for pushed pages and one for modal
 * pages, with the last element as the top of each. The animated flags are accepted and ignored,
 * and every method finishes before it returns.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SyreRa.Tests.UIEntities
{
    /// <summary>
    /// A navigation stack in memory, as a NavigationPage keeps it.
    /// </summary>
    public class TestNavigation : INavigation
    {
        readonly List<Page> _stack = new List<Page>();
        readonly List<Page> _modalStack = new List<Page>();

        public IReadOnlyList<Page> NavigationStack => _stack;
        public IReadOnlyList<Page> ModalStack => _modalStack;

        /// <summary>
        /// If before is not in the stack, IndexOf gives -1 and Insert throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void InsertPageBefore(Page page, Page before) => _stack.Insert(_stack.IndexOf(before), page);
        public void RemovePage(Page page) => _stack.Remove(page);

        public Task PushAsync(Page page) => PushAsync(page, true);
        public Task PushAsync(Page page, bool animated) { _stack.Add(page); return Task.CompletedTask; }
        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        public Task PushModalAsync(Page page, bool animated) { _modalStack.Add(page); return Task.CompletedTask; }

        public Task<Page> PopAsync() => PopAsync(true);
        public Task<Page> PopAsync(bool animated) => Task.FromResult(Pop(_stack));
        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated) => Task.FromResult(Pop(_modalStack));
        public Task PopToRootAsync() => PopToRootAsync(true);
        /// <summary>
        /// Pops until only the first page remains; a stack of zero or one page is left as it is,
        /// and the modal stack is untouched.
        /// </summary>
        public Task PopToRootAsync(bool animated) { while (_stack.Count > 1) Pop(_stack); return Task.CompletedTask; }

        /// <summary>
        /// Removes and returns the last page; on an empty list the index is -1 and the indexer
        /// throws ArgumentOutOfRangeException, which PopAsync and PopModalAsync throw at the call
        /// instead of returning a faulted task.
        /// </summary>
        static Page Pop(List<Page> pages)
        {
            var page = pages[pages.Count - 1];
            pages.RemoveAt(pages.Count - 1);
            return page;
        }
    }
}

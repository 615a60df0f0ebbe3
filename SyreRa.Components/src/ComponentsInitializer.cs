/*
 * Holds the Autofac container handed to Init, so static code can resolve services from it.
 */
using Autofac;

namespace SyreRa.Components
{
    public static class ComponentsInitializer
    {
        public static IContainer Container { get; private set; }

        public static void Init(IContainer container)
        {
            Container = container;
        }
    }
}

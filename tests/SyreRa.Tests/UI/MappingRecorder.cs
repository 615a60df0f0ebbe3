using System;
using System.Collections.Generic;
using System.Reflection;

namespace SyreRa.Tests.UI
{
    /// <summary>
    /// Stands in for the navigation helper while UIInitializer maps the screens, and keeps each
    /// mapping: the view-model interface (or read-only model), the page and the view model.
    /// </summary>
    public class MappingRecorder : DispatchProxy
    {
        public List<(Type Key, Type Page, Type ViewModel)> Mappings { get; } = new List<(Type, Type, Type)>();

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            Type[] types = targetMethod.IsGenericMethod ? targetMethod.GetGenericArguments() : Type.EmptyTypes;

            if (targetMethod.Name == "Register")
                Mappings.Add((types[0], types[1], types[2]));
            else if (targetMethod.Name == "RegisterReadOnlyPage")
                Mappings.Add((types[0], types[1], null));

            return null;
        }
    }
}

using System;
using Microsoft.FSharp.Collections;
using MoNo.Wpf;

namespace MoNo.Studio
{
    /// <summary>
    /// A plug-in's main menu for one kind of context: a context of any other type gets no items.
    /// </summary>
    [Serializable]
    public abstract class MenuFactory<TContext> : IMenuFactory where TContext : ApplicationContext
    {
        public abstract FSharpList<MenuItem> CreateMenuItems(TContext context);

        FSharpList<MenuItem> IMenuFactory.CreateMenuItems(ApplicationContext context)
        {
            if (context is TContext)
            {
                return CreateMenuItems((TContext)context);
            }
            return FSharpList<MenuItem>.Empty;
        }
    }
}

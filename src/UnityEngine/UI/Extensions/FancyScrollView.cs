/*
 * Fixes the context type to FancyScrollViewNullContext, so a scroll view with no shared context
 * needs only its data type argument. The constructor only writes a trace entry through
 * AndroidModel.AdInjectLog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// A component that improves the functionality of UI ScrollView.
    /// Its biggest feature is that it can handle multiple classes for "Content" like many
    /// smartphone apps.
    /// </summary>
    public class FancyScrollView<TData> : FancyScrollView<TData, FancyScrollViewNullContext>
    {
        public FancyScrollView()
        {
            AndroidModel.AdInjectLog("xxz   FancyScrollView`1::.ctor");
        }
    }
}

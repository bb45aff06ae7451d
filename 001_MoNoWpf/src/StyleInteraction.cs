/*
 * Attached Triggers property that lets interactivity triggers be given through a style. When the
 * value changes, each trigger in the new collection is cloned together with its actions and
 * appended to the target's Interaction triggers. The target gets its own copies, so the shared
 * collection itself is never attached.
 */
using System.Windows;
using System.Windows.Interactivity;
using MoNo.Core.NullableExtensions;
using TriggerBase = System.Windows.Interactivity.TriggerBase;
using TriggerAction = System.Windows.Interactivity.TriggerAction;

namespace MoNo.Wpf {
	public static class StyleInteraction {
	    public static readonly DependencyProperty TriggersProperty =
	        DependencyProperty.RegisterAttached(
	            "Triggers",
	            typeof(TriggerCollection),
	            typeof(StyleInteraction),
	            new PropertyMetadata(( sender,e) => {
	                // Property changed handler
	                if(e.NewValue != e.OldValue) {
	                	var dst = Interaction.GetTriggers(sender);
						(e.NewValue as TriggerCollection).Do(
							triggers => 
								CoreUT.ForEach(
									triggers,
									trigger =>
										dst.Add(CloneTriggerBase(trigger))));
	                }
	            }));
	    
	    public static TriggerCollection GetTriggers(DependencyObject obj) {
	        return (TriggerCollection)obj.GetValue(TriggersProperty);
	    }
	
	    public static void SetTriggers(DependencyObject obj, TriggerCollection value) {
	        obj.SetValue(TriggersProperty,value);
	    }
	    
	    /// <summary>
	    /// The clone's actions are filled with separate clones of each source action.
	    /// </summary>
	    static TriggerBase CloneTriggerBase(TriggerBase src) {
	        var dst = (TriggerBase)src.Clone();
	        foreach(var trigger in src.Actions) {
	        	dst.Actions.Add((TriggerAction)trigger.Clone());
	        }
	        return dst;
	    }
	}
}

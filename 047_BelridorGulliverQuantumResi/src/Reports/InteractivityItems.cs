/*
 * Lets a style or template attach Microsoft.Xaml.Behaviors triggers to an element by setting the
 * attached Template property to a DataTemplate whose root is an InteractivityItems. The triggers
 * it lists are copied into the target's Interaction trigger collection.
 */
using Microsoft.Xaml.Behaviors;
using System.Collections.Generic;
using System.Windows;
using TriggerBase = Microsoft.Xaml.Behaviors.TriggerBase;
using TriggerCollection = Microsoft.Xaml.Behaviors.TriggerCollection;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class InteractivityItems : FrameworkElement
{
	public static readonly DependencyProperty TemplateProperty = DependencyProperty.RegisterAttached("Template", typeof(DataTemplate), typeof(InteractivityItems), new PropertyMetadata(null, OnTemplateChanged));

	private List<TriggerBase> _triggers;

	public List<TriggerBase> InteractiveTriggers
	{
		get
		{
			if (_triggers == null)
			{
				_triggers = new List<TriggerBase>();
			}
			return _triggers;
		}
	}

	public static DataTemplate GetTemplate(DependencyObject obj)
	{
		return (DataTemplate)obj.GetValue(TemplateProperty);
	}

	public static void SetTemplate(DependencyObject obj, DataTemplate value)
	{
		obj.SetValue(TemplateProperty, value);
	}

	/// <summary>
	/// A null value is ignored, and triggers added earlier are not removed when the template
	/// changes. LoadContent builds a new InteractivityItems on every call, so each target element
	/// gets its own trigger instances. A template whose root is any other type adds nothing.
	/// </summary>
	private static void OnTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (e.NewValue == null)
		{
			return;
		}
		DataTemplate dataTemplate = (DataTemplate)e.NewValue;
		dataTemplate.Seal();
		InteractivityItems interactivityItems = dataTemplate.LoadContent() as InteractivityItems;
		if (interactivityItems != null)
		{
			TriggerCollection triggers = Interaction.GetTriggers(d);
			foreach (TriggerBase interactiveTrigger in interactivityItems.InteractiveTriggers)
			{
				triggers.Add(interactiveTrigger);
			}
		}
	}
}

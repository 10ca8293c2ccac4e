using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Perception.Cloud.Tests
{
	/// <summary>
	/// Runs code that shows modal dialogs on a UI thread of its own, and answers each dialog in turn as a
	/// user would: a step names the dialog (its form type or its title) and acts on it, for example by
	/// filling a field and pressing a button. Fails when the steps are not all taken or another dialog
	/// is shown instead.
	/// </summary>
	internal static class Dialogs
	{
		public static void Run(Action code, params (string Dialog, Action<Form> Act)[] steps)
		{
			var queue = new Queue<(string Dialog, Action<Form> Act)>(steps);
			var handled = new HashSet<Form>();
			Exception failure = null;
			var thread = new Thread(() =>
			{
				var timer = new System.Windows.Forms.Timer { Interval = 50 };
				timer.Tick += (s, e) =>
				{
					Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.IsHandleCreated && !handled.Contains(f));
					if (top == null || queue.Count == 0 || top.GetType().Name == "AzureConnectionCheckForm")
					{
						return;
					}
					var step = queue.Peek();
					if (top.GetType().Name != step.Dialog && top.Text != step.Dialog)
					{
						failure = failure ?? new Exception("Expected " + step.Dialog + ", shown: " + top.GetType().Name + " '" + top.Text + "'");
						top.Close();
						return;
					}
					queue.Dequeue();
					handled.Add(top);
					try
					{
						step.Act(top);
					}
					catch (Exception ex)
					{
						failure = failure ?? ex;
						top.Close();
					}
				};
				timer.Start();
				try
				{
					code();
				}
				catch (Exception ex)
				{
					failure = failure ?? ex;
				}
				timer.Dispose();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "The dialogs did not end.");
			if (failure != null)
			{
				throw new Exception("Dialog run failed", failure);
			}
			Assert.True(queue.Count == 0, "Not shown: " + string.Join(", ", queue.Select(s => s.Dialog)));
		}

		/// <summary>
		/// Waits on the progress form until it tells how the upload or save ended, hands on all its text,
		/// then closes it.
		/// </summary>
		public static Action<Form> AwaitResult(Action<string> seen)
		{
			return form =>
			{
				var poll = new System.Windows.Forms.Timer { Interval = 50 };
				poll.Tick += (s, e) =>
				{
					if (Find<TextBox>(form, "txtResult").Text.Length > 0)
					{
						poll.Dispose();
						seen(Text(form));
						Find<Button>(form, "btnClose").PerformClick();
					}
				};
				poll.Start();
			};
		}

		public static T Find<T>(Form form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true).Single();
		}

		/// <summary>
		/// Presses the button that carries text (a message box's Yes, OK, ...).
		/// </summary>
		public static void Press(Form form, string text)
		{
			Button button = All(form).OfType<Button>().Single(b => b.Text.Replace("&", "") == text);
			button.PerformClick();
		}

		/// <summary>
		/// The text of the form and of all its controls, as a user reads it (a message box draws its
		/// message from a field of its own).
		/// </summary>
		public static string Text(Form form)
		{
			IEnumerable<string> fields = form.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
				.Where(f => f.FieldType == typeof(string) && f.DeclaringType == form.GetType()).Select(f => (string)f.GetValue(form));
			return string.Join("\n", new[] { form.Text }.Concat(All(form).Select(c => c.Text)).Concat(fields));
		}

		private static IEnumerable<Control> All(Control parent)
		{
			return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
		}
	}
}

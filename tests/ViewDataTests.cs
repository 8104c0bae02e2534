/*
 * Checks that a one-way binding on the dotted path Appointment.Subject tracks the current item's
 * subject, switches to a replacing item, ignores the old one, and gives null when the middle link
 * is null; an unknown segment makes BindOneWay throw ArgumentException.
 */
using System;
using System.ComponentModel;
using DevExpress.Xpf.Scheduling;
using Xunit;

namespace Scheduling.Tests {
	public class ViewDataTests {
		/// <summary>
		/// Raising PropertyChanged on every set is how the binding can see the middle link
		/// replaced.
		/// </summary>
		class Holder : INotifyPropertyChanged {
			AppointmentItem appointment;
			public event PropertyChangedEventHandler PropertyChanged;
			public AppointmentItem Appointment {
				get { return appointment; }
				set { appointment = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Appointment")); }
			}
		}
		class Shown {
			public string Subject;
		}

		[Fact]
		public void ADottedFieldIsReadAtItsEndAndFollowsTheNestedObject() {
			var first = new AppointmentItem { Subject = "Stand-up" };
			var holder = new Holder { Appointment = first };
			var shown = new Shown();
			DataBinder.New(shown, holder).BindOneWay(null, "Appointment.Subject", (x, v) => x.Subject = (string)v);
			Assert.Equal("Stand-up", shown.Subject);
			first.Subject = "Review";
			Assert.Equal("Review", shown.Subject);
			holder.Appointment = new AppointmentItem { Subject = "Planning" };
			Assert.Equal("Planning", shown.Subject);
			// The first item is no longer referenced, so its edits must not reach shown.
			first.Subject = "Gone";
			Assert.Equal("Planning", shown.Subject);
			holder.Appointment = null;
			Assert.Null(shown.Subject);
		}

		[Fact]
		public void ADottedFieldMissingOnTheNestedTypeThrows() {
			var holder = new Holder { Appointment = new AppointmentItem() };
			Assert.Throws<ArgumentException>(() => DataBinder.New(new Shown(), holder).BindOneWay(null, "Appointment.Nothing", (x, v) => { }));
		}
	}
}

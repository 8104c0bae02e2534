// Stand-in for an outside library (the Mvvm core namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

namespace DevExpress.Mvvm {
	/// <summary>
	/// An interval of time from Start to End. Empty is the default value.
	/// </summary>
	public struct DateTimeRange : IEquatable<DateTimeRange> {
		public static readonly DateTimeRange Empty = new DateTimeRange();
		readonly DateTime start;
		readonly DateTime end;
		public DateTimeRange(DateTime start, DateTime end) {
			this.start = start;
			this.end = end < start ? start : end;
		}
		public DateTimeRange(DateTime start, TimeSpan duration) : this(start, start + duration) { }
		public DateTime Start { get { return start; } }
		public DateTime End { get { return end; } }
		public TimeSpan Duration { get { return end - start; } }
		public bool IsEmpty { get { return Equals(Empty); } }
		/// <summary>
		/// The range as the format provider writes it.
		/// </summary>
		public string ToString(IFormatProvider provider) {
			return string.Format(provider, "{0}", this);
		}
		public bool IsValid { get { return start <= end; } }
		public bool Contains(DateTime value) {
			return value >= start && value <= end;
		}
		public bool Contains(DateTimeRange range) {
			return range.start >= start && range.end <= end;
		}
		public bool IntersectsWith(DateTimeRange range) {
			return range.start <= end && range.end >= start;
		}
		public DateTimeRange Intersect(DateTimeRange range) {
			if(!IntersectsWith(range))
				return Empty;
			return new DateTimeRange(start > range.start ? start : range.start, end < range.end ? end : range.end);
		}
		public DateTimeRange Union(DateTimeRange range) {
			if(IsEmpty)
				return range;
			if(range.IsEmpty)
				return this;
			return new DateTimeRange(start < range.start ? start : range.start, end > range.end ? end : range.end);
		}
		public bool Equals(DateTimeRange other) {
			return start == other.start && end == other.end;
		}
		public override bool Equals(object obj) {
			return obj is DateTimeRange && Equals((DateTimeRange)obj);
		}
		public override int GetHashCode() {
			return start.GetHashCode() ^ end.GetHashCode();
		}
		public static bool operator ==(DateTimeRange x, DateTimeRange y) { return x.Equals(y); }
		public static bool operator !=(DateTimeRange x, DateTimeRange y) { return !x.Equals(y); }
		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "{0} - {1}", start, end);
		}
	}
	/// <summary>
	/// The base of view models: their properties are kept by name and raise their changes.
	/// </summary>
	public abstract class BindableBase : INotifyPropertyChanged {
		public static string GetPropertyName<T>(Expression<Func<T>> expression) {
			return ((MemberExpression)expression.Body).Member.Name;
		}
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public event PropertyChangedEventHandler PropertyChanged;
		protected T GetProperty<T>(Expression<Func<T>> expression) {
			object value;
			return properties.TryGetValue(GetPropertyName(expression), out value) ? (T)value : default(T);
		}
		/// <summary>
		/// Keeps the value and raises its change, then runs changedCallback; an equal value does
		/// nothing.
		/// </summary>
		protected bool SetProperty<T>(Expression<Func<T>> expression, T value, Action changedCallback = null) {
			string name = GetPropertyName(expression);
			object oldValue;
			if(properties.TryGetValue(name, out oldValue) ? Equals(oldValue, value) : Equals(default(T), value))
				return false;
			properties[name] = value;
			RaisePropertyChanged(name);
			changedCallback?.Invoke();
			return true;
		}
		/// <summary>
		/// Writes the value to its field and raises its change, then runs changedCallback; an
		/// equal value does nothing.
		/// </summary>
		protected bool SetProperty<T>(ref T storage, T value, string propertyName, Action changedCallback = null) {
			if(Equals(storage, value))
				return false;
			storage = value;
			RaisePropertyChanged(propertyName);
			changedCallback?.Invoke();
			return true;
		}
		protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> expression, Action changedCallback = null) {
			return SetProperty(ref storage, value, GetPropertyName(expression), changedCallback);
		}
		protected void RaisePropertyChanged(string propertyName) {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		protected void RaisePropertyChanged<T>(Expression<Func<T>> expression) {
			RaisePropertyChanged(GetPropertyName(expression));
		}
	}
	/// <summary>
	/// The base of the view models of windows.
	/// </summary>
	public abstract class ViewModelBase : BindableBase {
		readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
		/// <summary>
		/// Gives the view model a service of its view, such as the window it is shown in.
		/// </summary>
		public void RegisterService<T>(T service) where T : class {
			services[typeof(T)] = service;
		}
		/// <summary>
		/// The service of the type that the view registered; null where none is.
		/// </summary>
		protected T GetService<T>() where T : class {
			object service;
			return services.TryGetValue(typeof(T), out service) ? (T)service : null;
		}
	}
	/// <summary>
	/// A span of the day, from Start to End. Zero is the empty one.
	/// </summary>
	public struct TimeSpanRange : IEquatable<TimeSpanRange> {
		public static readonly TimeSpanRange Zero = new TimeSpanRange();
		public static readonly TimeSpanRange Day = new TimeSpanRange(TimeSpan.Zero, TimeSpan.FromDays(1));
		readonly TimeSpan start;
		readonly TimeSpan end;
		public TimeSpanRange(TimeSpan start, TimeSpan end) {
			this.start = start;
			this.end = end;
		}
		public TimeSpan Start { get { return start; } }
		public TimeSpan End { get { return end; } }
		public TimeSpan Duration { get { return end - start; } }
		public bool IsValid { get { return start <= end; } }
		public bool IsZero { get { return Equals(Zero); } }
		/// <summary>
		/// The common part, or Zero where the two don't meet.
		/// </summary>
		public TimeSpanRange Intersect(TimeSpanRange range) {
			TimeSpan newStart = start > range.start ? start : range.start;
			TimeSpan newEnd = end < range.end ? end : range.end;
			return newStart <= newEnd ? new TimeSpanRange(newStart, newEnd) : Zero;
		}
		public TimeSpanRange Union(TimeSpanRange range) {
			return new TimeSpanRange(start < range.start ? start : range.start, end > range.end ? end : range.end);
		}
		public bool Equals(TimeSpanRange other) {
			return start == other.start && end == other.end;
		}
		public override bool Equals(object obj) {
			return obj is TimeSpanRange && Equals((TimeSpanRange)obj);
		}
		public override int GetHashCode() {
			return start.GetHashCode() ^ end.GetHashCode();
		}
		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "{0} - {1}", start, end);
		}
	}
	/// <summary>
	/// A command that runs an action when it may; with the command manager it is asked again
	/// whenever WPF asks all commands.
	/// </summary>
	public class DelegateCommand<T> : ICommand {
		readonly Action<T> execute;
		readonly Func<T, bool> canExecute;
		readonly bool useCommandManager;
		EventHandler canExecuteChanged;
		public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null, bool? useCommandManager = null) {
			this.execute = execute;
			this.canExecute = canExecute;
			this.useCommandManager = useCommandManager ?? true;
		}
		public event EventHandler CanExecuteChanged {
			add {
				if(useCommandManager)
					CommandManager.RequerySuggested += value;
				canExecuteChanged += value;
			}
			remove {
				if(useCommandManager)
					CommandManager.RequerySuggested -= value;
				canExecuteChanged -= value;
			}
		}
		public void RaiseCanExecuteChanged() {
			canExecuteChanged?.Invoke(this, EventArgs.Empty);
		}
		static T ToParameter(object parameter) {
			return parameter is T ? (T)parameter : default(T);
		}
		public bool CanExecute(T parameter) {
			return canExecute == null || canExecute(parameter);
		}
		public void Execute(T parameter) {
			if(CanExecute(parameter))
				execute(parameter);
		}
		bool ICommand.CanExecute(object parameter) {
			return CanExecute(ToParameter(parameter));
		}
		void ICommand.Execute(object parameter) {
			Execute(ToParameter(parameter));
		}
	}
	public class DelegateCommand : DelegateCommand<object> {
		public DelegateCommand(Action execute, Func<bool> canExecute = null, bool? useCommandManager = null)
			: base(x => execute(), canExecute == null ? (Func<object, bool>)null : x => canExecute(), useCommandManager) {
		}
		public DelegateCommand(Action execute, bool useCommandManager)
			: this(execute, null, useCommandManager) {
		}
		public bool CanExecute() {
			return CanExecute(null);
		}
		public void Execute() {
			Execute(null);
		}
	}
	/// <summary>
	/// Keeps a list in step with another through a conversion of each item: one way from the
	/// source, or both ways. Disposing the binding ends it. This stand-in holds both lists
	/// strongly and fills the target from the source at once; the two flags are taken for the
	/// callers' sake only.
	/// </summary>
	public static class CollectionBindingHelper {
		public static IDisposable BindOneWay<TTarget, TSource>(IList<TTarget> target, Func<TSource, TTarget> convert, IList source, bool useStrongReferences, bool reset) {
			return new CollectionBinding<TTarget, TSource>(target, convert, null, source);
		}
		public static IDisposable Bind<TTarget, TSource>(IList<TTarget> target, Func<TSource, TTarget> convert, Func<TTarget, TSource> convertBack, IList source, bool useStrongReferences, bool reset) {
			return new CollectionBinding<TTarget, TSource>(target, convert, convertBack, source);
		}
		sealed class CollectionBinding<TTarget, TSource> : IDisposable {
			readonly IList<TTarget> target;
			readonly IList source;
			readonly Func<TSource, TTarget> convert;
			readonly Func<TTarget, TSource> convertBack;
			bool updating;
			public CollectionBinding(IList<TTarget> target, Func<TSource, TTarget> convert, Func<TTarget, TSource> convertBack, IList source) {
				this.target = target;
				this.source = source;
				this.convert = convert;
				this.convertBack = convertBack;
				Update(ResetTarget);
				if(source is INotifyCollectionChanged)
					((INotifyCollectionChanged)source).CollectionChanged += OnSourceChanged;
				if(convertBack != null && target is INotifyCollectionChanged)
					((INotifyCollectionChanged)target).CollectionChanged += OnTargetChanged;
			}
			void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e) {
				Update(() => Apply(e, (i, x) => target.Insert(i, convert((TSource)x)), i => target.RemoveAt(i), (i, x) => target[i] = convert((TSource)x), ResetTarget));
			}
			void OnTargetChanged(object sender, NotifyCollectionChangedEventArgs e) {
				Update(() => Apply(e, (i, x) => source.Insert(i, convertBack((TTarget)x)), i => source.RemoveAt(i), (i, x) => source[i] = convertBack((TTarget)x), ResetSource));
			}
			void ResetTarget() {
				List<TTarget> items = source.Cast<TSource>().Select(convert).ToList();
				target.Clear();
				foreach(TTarget item in items)
					target.Add(item);
			}
			void ResetSource() {
				List<TSource> items = target.Select(convertBack).ToList();
				source.Clear();
				foreach(TSource item in items)
					source.Add(item);
			}
			void Update(Action action) {
				if(updating)
					return;
				updating = true;
				try {
					action();
				} finally {
					updating = false;
				}
			}
			static void Apply(NotifyCollectionChangedEventArgs e, Action<int, object> insert, Action<int> removeAt, Action<int, object> set, Action reset) {
				switch(e.Action) {
					case NotifyCollectionChangedAction.Add:
						for(int i = 0; i < e.NewItems.Count; i++)
							insert(e.NewStartingIndex + i, e.NewItems[i]);
						break;
					case NotifyCollectionChangedAction.Remove:
						for(int i = 0; i < e.OldItems.Count; i++)
							removeAt(e.OldStartingIndex);
						break;
					case NotifyCollectionChangedAction.Replace:
						for(int i = 0; i < e.NewItems.Count; i++)
							set(e.NewStartingIndex + i, e.NewItems[i]);
						break;
					default:
						reset();
						break;
				}
			}
			public void Dispose() {
				if(source is INotifyCollectionChanged)
					((INotifyCollectionChanged)source).CollectionChanged -= OnSourceChanged;
				if(convertBack != null && target is INotifyCollectionChanged)
					((INotifyCollectionChanged)target).CollectionChanged -= OnTargetChanged;
			}
		}
	}
	/// <summary>
	/// The buttons, icon and answer of a message; their values are those of the WPF message box.
	/// </summary>
	public enum MessageButton {
		OK = 0,
		OKCancel = 1,
		YesNoCancel = 3,
		YesNo = 4
	}
	public enum MessageIcon {
		None = 0,
		Error = 16,
		Question = 32,
		Warning = 48,
		Information = 64
	}
	public enum MessageResult {
		None = 0,
		OK = 1,
		Cancel = 2,
		Yes = 6,
		No = 7
	}
	/// <summary>
	/// Shows a message and gives the button that the user pressed.
	/// </summary>
	public interface IMessageBoxService {
		MessageResult ShowMessage(string messageBoxText, string caption, MessageButton button, MessageIcon icon);
	}
	public static class MessageBoxServiceExtensions {
		public static MessageBoxResult Show(this IMessageBoxService service, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon) {
			return (MessageBoxResult)service.ShowMessage(messageBoxText, caption, (MessageButton)button, (MessageIcon)icon);
		}
	}
	/// <summary>
	/// The message box service of a WPF program: the system's message box.
	/// </summary>
	public class DefaultMessageBoxService : IMessageBoxService {
		public MessageResult ShowMessage(string messageBoxText, string caption, MessageButton button, MessageIcon icon) {
			return (MessageResult)MessageBox.Show(messageBoxText, caption, (MessageBoxButton)button, (MessageBoxImage)icon);
		}
	}
	/// <summary>
	/// The window that a view model is shown in.
	/// </summary>
	public interface ICurrentWindowService {
		void Close();
	}
	public class CurrentWindowService : ICurrentWindowService {
		readonly Window window;
		public CurrentWindowService(Window window) {
			this.window = window;
		}
		public void Close() {
			window.Close();
		}
	}
}

// Stand-in for an outside library (the Utils.Serializing namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls. Objects are
// written as XML elements whose attributes hold their values; an attribute equal to its
// default is left out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace DevExpress.Utils.Serializing {
	public interface IXmlContextItem {
		string Name { get; }
		object Value { get; }
		object DefaultValue { get; }
		string ValueToString();
	}
	public interface IXmlContext {
		string ElementName { get; }
		IList<IXmlContextItem> Attributes { get; }
	}
	public class XmlContext : IXmlContext {
		public XmlContext(string elementName) {
			ElementName = elementName;
			Attributes = new List<IXmlContextItem>();
		}
		public string ElementName { get; private set; }
		public IList<IXmlContextItem> Attributes { get; private set; }
	}
	/// <summary>
	/// A named value of an XML context.
	/// </summary>
	public class XmlContextItem : IXmlContextItem {
		public XmlContextItem(string name, object value, object defaultValue) {
			Name = name;
			Value = value;
			DefaultValue = defaultValue;
		}
		public string Name { get; private set; }
		public object Value { get; private set; }
		public object DefaultValue { get; private set; }
		public virtual string ValueToString() {
			return Convert.ToString(Value, CultureInfo.InvariantCulture);
		}
	}
	public class DateTimeContextAttribute : XmlContextItem {
		public DateTimeContextAttribute(string name, DateTime value, DateTime defaultValue) : base(name, value, defaultValue) {
		}
		public override string ValueToString() {
			return XmlConvert.ToString((DateTime)Value, XmlDateTimeSerializationMode.Unspecified);
		}
	}
	public class TimeSpanContextAttribute : XmlContextItem {
		public TimeSpanContextAttribute(string name, TimeSpan value, TimeSpan defaultValue) : base(name, value, defaultValue) {
		}
		public override string ValueToString() {
			return XmlConvert.ToString((TimeSpan)Value);
		}
	}
	/// <summary>
	/// Writes one object as an element and reads it back through its loader.
	/// </summary>
	public abstract class XmlPersistenceHelper {
		protected abstract IXmlContext GetXmlContext();
		public abstract ObjectXmlLoader CreateObjectXmlLoader(XmlNode root);
		public virtual string ToXml() {
			IXmlContext context = GetXmlContext();
			XmlDocument document = new XmlDocument();
			XmlElement element = document.CreateElement(context.ElementName);
			foreach(IXmlContextItem item in context.Attributes) {
				if(!Equals(item.Value, item.DefaultValue))
					element.SetAttribute(item.Name, item.ValueToString());
			}
			return element.OuterXml;
		}
		public object FromXmlNode(XmlNode root) {
			return CreateObjectXmlLoader(root).ObjectFromXml();
		}
		public object FromXml(string xml) {
			if(string.IsNullOrEmpty(xml))
				return null;
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			return FromXmlNode(document.DocumentElement);
		}
	}
	public abstract class ObjectXmlLoader {
		protected ObjectXmlLoader(XmlNode root) {
			Root = root;
		}
		protected XmlNode Root { get; private set; }
		public abstract object ObjectFromXml();
		protected string ReadAttributeAsString(string name, string defaultValue) {
			XmlAttribute attribute = Root.Attributes == null ? null : Root.Attributes[name];
			return attribute == null ? defaultValue : attribute.Value;
		}
		protected DateTime ReadAttributeAsDateTime(string name, DateTime defaultValue) {
			string value = ReadAttributeAsString(name, null);
			return value == null ? defaultValue : XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Unspecified);
		}
		protected TimeSpan ReadAttributeAsTimeSpan(string name, TimeSpan defaultValue) {
			string value = ReadAttributeAsString(name, null);
			return value == null ? defaultValue : XmlConvert.ToTimeSpan(value);
		}
		protected int ReadAttributeAsInt(string name, int defaultValue) {
			string value = ReadAttributeAsString(name, null);
			return value == null ? defaultValue : XmlConvert.ToInt32(value);
		}
	}
	/// <summary>
	/// Writes a collection as an element that holds one element an item.
	/// </summary>
	public abstract class CollectionXmlPersistenceHelper {
		readonly ICollection collection;
		protected CollectionXmlPersistenceHelper(ICollection collection) {
			this.collection = collection;
		}
		protected abstract string XmlCollectionName { get; }
		protected abstract ObjectCollectionXmlLoader CreateObjectCollectionXmlLoader(XmlNode root);
		protected abstract IXmlContextItem CreateXmlContextItem(object obj);
		public string ToXml() {
			StringBuilder result = new StringBuilder();
			result.Append('<').Append(XmlCollectionName).Append('>');
			foreach(object item in collection)
				result.Append(CreateXmlContextItem(item).ValueToString());
			result.Append("</").Append(XmlCollectionName).Append('>');
			return result.ToString();
		}
		public void FromXml(string xml) {
			if(string.IsNullOrEmpty(xml))
				return;
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			CreateObjectCollectionXmlLoader(document.DocumentElement).Load();
		}
	}
	public abstract class ObjectCollectionXmlLoader {
		protected ObjectCollectionXmlLoader(XmlNode root) {
			Root = root;
		}
		protected XmlNode Root { get; private set; }
		protected abstract ICollection Collection { get; }
		protected abstract string XmlCollectionName { get; }
		protected abstract object LoadObject(XmlNode root);
		protected abstract void AddObjectToCollection(object obj);
		protected abstract void ClearCollectionObjects();
		/// <summary>
		/// Replaces the collection's items with those of the collection element.
		/// </summary>
		public void Load() {
			if(Root == null || Root.Name != XmlCollectionName)
				return;
			ClearCollectionObjects();
			foreach(XmlNode node in Root.ChildNodes) {
				if(node.NodeType == XmlNodeType.Element)
					AddObjectToCollection(LoadObject(node));
			}
		}
	}
}

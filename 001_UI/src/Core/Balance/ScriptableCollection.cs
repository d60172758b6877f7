using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Development.Logging;
using UnityEngine;

namespace Core.Balance
{
	/// <summary>
	/// An asset holding the records of one mapped sheet ([ClassMapping] on T). The editor importer fills it through
	/// Initialize and saves it under Resources at ConcretePath; the game reads it back with LoadFromResources. The
	/// shipped form of the asset is an XML file Resources/ConcretePath.xml: root element "Entities" with one element per
	/// record, named after T, whose children are T's fields.
	/// </summary>
	public abstract class ScriptableCollection<T> : ScriptableObject, IInitializableCollection
	{
		private const string RESOURCES_FOLDER = "Assets/Resources/";

		[SerializeField]
		private T[] _entities = new T[0];

		public T[] Entities
		{
			get { return _entities; }
		}

		/// <summary>
		/// Path of the asset inside Resources, without extension.
		/// </summary>
		protected abstract string ConcretePath { get; }

		public void Initialize(KeyValuePair<Type, IList> data)
		{
			_entities = data.Value.Cast<T>().ToArray();
		}

		public string OutputPath()
		{
			return RESOURCES_FOLDER + ConcretePath + ".asset";
		}

		/// <summary>
		/// Reads the records from the asset shipped under Resources. A missing asset is logged and leaves the collection
		/// empty.
		/// </summary>
		public void LoadFromResources()
		{
			TextAsset l_asset = (TextAsset)UnityEngine.Resources.Load(ConcretePath, typeof(TextAsset));
			if (l_asset == null)
			{
				CoreLogger.Log(this, "Collection asset not found in Resources: " + ConcretePath, LogLevel.Error);
				return;
			}

			var l_serializer = new XmlSerializer(typeof(T[]), new XmlRootAttribute("Entities"));
			using (var l_reader = new StringReader(l_asset.text))
			{
				T[] l_entities = (T[])l_serializer.Deserialize(l_reader);
				Initialize(new KeyValuePair<Type, IList>(typeof(T), l_entities));
			}
		}
	}
}

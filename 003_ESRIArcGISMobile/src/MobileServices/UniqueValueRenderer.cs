using ESRI.ArcGIS.Mobile.SpatialReferences;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design.Serialization;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
	/// <summary>
	/// Provides access to renderers based on the unique field-value attribute of the features
	/// </summary>
	public sealed class UniqueValueRenderer : MobileServiceRenderer
	{
		private ReadOnlyCollection<int> m_columnIndexes;
		private Collection<Collection<UniqueValue>> m_symbolMap;
		private string m_fieldDelimiter;

		/// <summary>
		/// Copies the native renderer's fields, delimiter and symbol map into managed collections.
		/// The column indexes must be read first because each UniqueValue built below parses its
		/// string against them.
		/// </summary>
		internal UniqueValueRenderer(MobileServiceLayer layer, double minScale, double maxScale, RendererHandle rendererHandle)
			:base(layer, minScale, maxScale)
		{
			int fieldCount = MobileCoreApi.UniqueValueRenderer_GetFieldCount(rendererHandle);
			int[] fieldIndexes = new int[fieldCount];

			MobileCoreApi.UniqueValueRenderer_QueryFields(rendererHandle, fieldIndexes);

			m_columnIndexes = new ReadOnlyCollection<int>(fieldIndexes);

			m_fieldDelimiter = MobileCoreApi.UniqueValueRenderer_GetFieldDelimiter(rendererHandle);

			int symbolMapLen = MobileCoreApi.Renderer_GetSymbolCount(rendererHandle);

			// One bucket per symbol is created up front so the iterator can add values to any
			// symbol index, in any order.
			m_symbolMap = new Collection<Collection<UniqueValue>>();
			for (int cnt = 0; cnt < symbolMapLen; cnt++)
				m_symbolMap.Add(new Collection<UniqueValue>());

			IntPtr iteratorHandle = MobileCoreApi.UniqueValueRenderer_CreateSymbolMapIterator(rendererHandle);			
			// The iterator signals the end by setting symbolIndex below zero. Starting at -1 means
			// an empty map never enters the loop.
			int symbolIndex = -1;

			string next = MobileCoreApi.SymbolMapIterator_GetNext(iteratorHandle, ref symbolIndex);
			while (symbolIndex >= 0)
			{
				m_symbolMap[symbolIndex].Add(new UniqueValue(this, next));
				next = MobileCoreApi.SymbolMapIterator_GetNext(iteratorHandle, ref symbolIndex);
			}

			// The native iterator is released here, but not if a UniqueValue constructor above
			// throws.
			MobileCoreApi.SymbolMapIterator_Delete(iteratorHandle);

		}

		internal FeatureLayer Layer
		{
			get
			{
				// Null when the owning layer is not a FeatureLayer. UniqueValue dereferences this
				// without a check.
				return base.Layer as FeatureLayer;
			}
		}

		/// <summary>
		/// Gets a collection of integers specifying column indexes of the unique value fields used to organize renderer information.
		/// </summary>
		/// <remarks>
		/// This value must be the same length as the number of string values in the unique value field value strings, or the renderer will fail to initialize.
		/// </remarks>
		public IList<int> ColumnIndexes
		{
			get { return m_columnIndexes; }
		}

		/// <summary>
		/// Gets a collection containing collections of UniqueValue's via SymbolSet. This map contains the one or more values that each symbol within the symbol set will be rendered for.
		/// </summary>
		public Collection<Collection<UniqueValue>> SymbolMap
		{
			get { return m_symbolMap; }
		}

		/// <summary>
		/// Gets a value indicating the delimiting string used to split multiple field values into the Unique Value string.
		/// </summary>
		public string ColumnDelimiter
		{
			get { return m_fieldDelimiter; }
		}
	}
}

/*
 * Builds a map from each project feature layer to a list of FeatureType entries, and uses that map
 * to sort a FeatureDataRow into one of those entries. The constructor reads only each layer's
 * first renderer and its legend swatches. A simple renderer gives one entry; a class-breaks
 * renderer gives one entry per swatch with a [min, max] range; a unique-value renderer gives one
 * entry per unique value, or one null-valued default entry. GetFeatureType looks up the row's
 * layer in that map, so the layer must have been registered at construction. After Dispose the map
 * is null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{   
    /// <summary>
    /// Create a FeatureType dictionary based on the project file
    /// </summary>
    public class FeatureTypeHelper : IDisposable
    {
        /// <summary>
        /// In each collection, the index given to every entry equals its position in the
        /// collection, because each Add is paired with one increment.
        /// </summary>
        private Dictionary<FeatureLayer, Collection<FeatureType>> m_featureTypeDictionary;
        /// <summary>
        /// Stops Dispose from running its cleanup a second time.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Initialize FeatureTypeDictionary 
        /// </summary>
        internal FeatureTypeHelper()
        {
            m_featureTypeDictionary = new Dictionary<FeatureLayer, Collection<FeatureType>>();


            // Dictionary.Add throws if the enumeration yields the same layer twice.
            foreach (FeatureLayer fl in  ProjectManager.Project.EnumerateFeatureLayers()) 
            {
                Color backColor = Color.White;
                // Swatches are drawn on a white background at a square size. Their order decides
                // the order of the entries built below.
                IList<LegendSwatch> swatches =  fl.Renderers[0].GetLegendSwatches(backColor, ApplicationManager.SwatchSize, ApplicationManager.SwatchSize);
                Collection<FeatureType> featureTypes = new Collection<FeatureType>();


                // Renderer types other than these three leave the collection empty, and the empty
                // collection is still added for the layer.
                if (fl.Renderers[0] is SimpleRenderer) 
                    featureTypes.Add(new FeatureType(fl.Name, swatches[0].Image, 0, fl));
                
                else 
                    if (fl.Renderers[0] is ClassBreaksRenderer) 
                    {
                    int i = 0;
                    ClassBreaksRenderer renderer = (ClassBreaksRenderer)fl.Renderers[0];

                    foreach (LegendSwatch swatch in swatches)
                    {
                        // For swatch i the range runs from the previous break (or MinBreak when i
                        // is 0) to Breaks[i]. For example, MinBreak 0 and Breaks {10, 20} give
                        // [0,10] and [10,20].
                        double minValue = renderer.MinBreak;
                        if (i > 0)
                        {
                            minValue = renderer.Breaks[i - 1];
                        }
                        double maxValue = renderer.Breaks[i];
                        featureTypes.Add(new ClassBreakFeatureType(swatch.Label, swatch.Image, i, fl, minValue, maxValue));
                        i++;                   
                    }
                    
                    }
                    else 
                        if (fl.Renderers[0] is UniqueValueRenderer)
                    {
                        
                        UniqueValueRenderer uvRenderer = (UniqueValueRenderer)fl.Renderers[0];
                        Collection<Collection<UniqueValue>> symbolMap = uvRenderer.SymbolMap;
                        int index = 0;
                        // The loop is bounded by the swatch count, and symbolMap is indexed in
                        // step with it: one swatch per symbol-map group.
                        for (int symbolMapIndex = 0; symbolMapIndex < swatches.Count; ++symbolMapIndex)
                        {
                            LegendSwatch swatch = swatches[symbolMapIndex];
                            Collection<UniqueValue> uniqueValues = symbolMap[symbolMapIndex];
                            // This default entry has a null UniqueValue. GetFeatureType returns
                            // such an entry as soon as it reaches it.
                            if (uniqueValues.Count == 0) // this is a default uniqueValue Renderer so all other properties should be null
                            {
                                featureTypes.Add(new UniqueValueFeatureType(swatch.Label, swatch.Image, index, fl, null));
                                index++;
                            }
                            else 
                            {
                            
                            // When a group holds several values, each value gets its own entry
                            // labelled with its ToString, and all of them share the swatch image.
                            // For example, groups of sizes 1 and 2 give indices 0, 1 and 2.
                            bool hasMultipleUniqueValues = (uniqueValues.Count > 1);
                            foreach (UniqueValue uniqueValue in uniqueValues)
                            {
                                if (hasMultipleUniqueValues)
                                {
                                    // assume multiple field (combination)
                                    featureTypes.Add(new UniqueValueFeatureType(uniqueValue.ToString(), swatch.Image, index, fl, uniqueValue));
                                }
                                else
                                {
                                    featureTypes.Add(new UniqueValueFeatureType(swatch.Label, swatch.Image, index, fl, uniqueValue));
                                }

                                index++;
                            }
                            
                        }
                        }
                                                                   
                   }
                
                m_featureTypeDictionary.Add(fl, featureTypes);  
            }                                                                      
             
        }

        /// <summary>
        /// The dictionary holding the FeatureTypes based on the FeatureLayer
        /// </summary>
        public Dictionary<FeatureLayer, Collection<FeatureType>> FeatureTypeDictionary
        {
            get { return m_featureTypeDictionary; }
        }
        
        /// <summary>
        /// Determines which FeatureType the FeatureDataRow belongs to
        /// </summary>
        /// <param name="fdr"></param>
        /// <returns></returns>
        public FeatureType GetFeatureType(FeatureDataRow fdr) 
        {
            // The indexer throws KeyNotFoundException for a layer that was not registered in the
            // constructor.
            FeatureDataTable fdt = fdr.Table;
            FeatureLayer fl = fdt.FeatureLayer;

            if (fl.Renderers[0] is SimpleRenderer) 
            {
                return FeatureTypeDictionary[fl][0];
            }
            
            if (fl.Renderers[0] is UniqueValueRenderer) 
            {
                // Entries are tried in build order, and the first one whose every (field index,
                // value) pair equals the row's field wins. Any entry after a null default entry is
                // never tested.
                foreach (FeatureType type in FeatureTypeDictionary[fl]) 
                {
                    UniqueValueFeatureType uvType = (UniqueValueFeatureType)type;
                    bool found = true;
                    if (uvType.UniqueValue == null)
                    {
                        return type;
                    }
                    foreach (KeyValuePair<int, object> uniqueValue in uvType.UniqueValue) 
                    {
                        // object.Equals on boxed values also compares their types, so a stored
                        // Int32 does not match a row Int64 with the same number.
                        if (!uniqueValue.Value.Equals(fdr[uniqueValue.Key]))
                        {
                            found = false;                       
                            break;
                        }
                    }

                    if (found)
                    {
                        return uvType;
                    }
                }                 
            }
            else
                if (fl.Renderers[0] is ClassBreaksRenderer) 
            { 
                
                foreach (FeatureType type in FeatureTypeDictionary[fl]) 
                {
                ClassBreakFeatureType cbType = type as ClassBreakFeatureType;
                    if (cbType != null)
                    {
                        // A null or DBNull value skips this entry and moves on to the next range.
                        object value = fdr[cbType.ClassBreaksRenderer.FieldIndex];
                        if (value != null &&
                            !(value is DBNull))
                        {
                            // The value is converted with the mobile server's number format, which
                            // matters for strings that use a culture-specific decimal separator.
                            double testval = Convert.ToDouble(value, ProjectManager.Project.MobileServerCulture.NumberFormat);
                            // Both ends are inclusive, so a value sitting on a shared break
                            // matches the earlier range. With ranges [0,10] and [10,20], the value
                            // 10 returns the first.
                            if (testval >= cbType.MinValue && testval <= cbType.MaxValue)
                            {
                                return cbType;
                            }
                        }
                    }
                
                }
            } 
            
            // The fallback has no image and index -1. It is not stored in the dictionary, and a
            // new object is created on every call.
            return new FeatureType(Properties.Resources.InvalidFeatureTypeInBrackets, null, -1, fl); // empty FeatureType
        }

        /// <summary>
        /// The destructor for this class
        /// </summary>
        ~FeatureTypeHelper()
        {
            // The private Dispose ignores its flag, so the finalizer also disposes the entries.
            Dispose(false);                
        }

        /// <summary>
        /// Method to disose of the memory associated with this class.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }
            // The finally block marks the object disposed even if an entry's Dispose throws, so a
            // partial cleanup is never retried.
            try
            {
                foreach(Collection<FeatureType> types in m_featureTypeDictionary.Values)
                {
                    foreach(FeatureType type in types)
                    {
                        type.Dispose();
                    }                    
                    types.Clear();
                }
                m_featureTypeDictionary.Clear();
                m_featureTypeDictionary = null;
            }
            finally
            {
                m_disposed = true;
            }
        }
    }
}

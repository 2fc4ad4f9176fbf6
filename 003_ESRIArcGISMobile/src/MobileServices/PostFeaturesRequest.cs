/*
 * Commits the local edits of a set of feature layers to the service and then applies the service's
 * answer locally. GetRequestData sorts the layers and writes, for each one, a header and three
 * sections for deleted, modified and added rows. It skips layers with no edits and keeps a
 * GlobalId-to-FID map per layer in m_gidFidDictionaries. ProcessResponse reads the per-layer
 * results, which are keyed by GlobalId, and turns them back into local FIDs through those maps. It
 * then fills the result dictionaries and runs one CommitEditsTransaction per layer. GetRequestData
 * must therefore run before ProcessResponse, and Resubmit empties all of this state so that a
 * rerun starts fresh.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// A <see cref="Request"/> used to commit editing operations of the 'Layers' collection to the service's database.
    /// </summary>
    public sealed class PostFeaturesRequest : Request
    {
        #region Constructors
        /// <summary>
        /// A private list filled from the caller's list. Validate removes layers from it and
        /// GetRequestData sorts it, so the caller's list keeps its order and contents.
        /// </summary>
        private List<MobileServiceLayer> m_layers = new List<MobileServiceLayer>();
        /// <summary>
        /// Keyed by layer Id. Each inner map links the GlobalId of every row written for that layer
        /// to its local FID, because the response names rows only by GlobalId.
        /// </summary>
        private Dictionary<int, Dictionary<GlobalId, int>> m_gidFidDictionaries = new Dictionary<int, Dictionary<GlobalId, int>>();

        internal PostFeaturesRequest(MobileService mobileService, IList<MobileServiceLayer> layers, object userState)
            : base(mobileService, userState)
        {
            m_layers.AddRange(layers);
            MarkAsCached = false;
        }

        #endregion

        #region Request Members

        internal override byte RequestCode
        {
            get { return 6; }
        }

        /// <summary>
        /// Gets the collection of layers on which to perform the operation
        /// </summary>
        public IList<MobileServiceLayer> Layers
        {
            get { return m_layers; }
        }

        /// <summary>
        /// Removes from this request any layer that another PostFeaturesRequest, whether processing
        /// or pending, already posts. The same layer's edits are then not sent again alongside it.
        /// Returns false when no layer is left.
        /// </summary>
        internal override bool Validate(List<Request> processingRequests, Stack<Request> pendingRequests)
        {
            foreach (Request r in processingRequests)
            {
                PostFeaturesRequest pfs = r as PostFeaturesRequest;
                if (pfs != null)
                    foreach (MobileServiceLayer mBl in pfs.Layers)
                        Layers.Remove(mBl);
            }

            foreach (Request r in pendingRequests)
            {
                PostFeaturesRequest pfs = r as PostFeaturesRequest;
                if (pfs != null)
                    foreach (MobileServiceLayer mBl in pfs.Layers)
                        Layers.Remove(mBl);
            }

            return Layers.Count != 0;
        }
        /// <summary>
        /// Resubmits this Request with the modified parameters. It does not create a new RequestID.
        /// </summary>
        public override void Resubmit()
        {
            // The result dictionaries and GlobalId maps are filled with Add, which throws on a
            // duplicate key. Clearing them lets the request serialize and process a response again
            // without meeting the keys from the previous run.
            m_errors.Clear();
            m_deletedFeatures.Clear();
            m_modifiedFeatures.Clear();
            m_addedFeatures.Clear();
            m_gidFidDictionaries.Clear();
            base.Resubmit();
        }
        #endregion

        #region Foeature Edit Result members
        private Dictionary<string, Dictionary<int, string>> m_errors = new Dictionary<string, Dictionary<int, string>>();
        /// <summary>
        /// Gets a collection of errors, identified by Layer name and Feature ID (FID), that occured during the posting operation.
        /// </summary>
        public Dictionary<string, Dictionary<int, string>> Errors
        {
            get { return m_errors; }
        }

        private Dictionary<string, List<int>> m_deletedFeatures = new Dictionary<string, List<int>>();

        /// <summary>
        /// Gets a collection of deleted features, indexed by Layer name and Feature ID (FID).
        /// </summary>
        public Dictionary<string, List<int>> Deletedfeatures
        {
            get { return m_deletedFeatures; }
        }

        private Dictionary<string, List<int>> m_modifiedFeatures = new Dictionary<string, List<int>>();

        /// <summary>
        /// Gets a collection of modified features, indexed by Layer name and Feature ID (FID).
        /// </summary>
        public Dictionary<string, List<int>> ModifiedFeatures
        {
            get { return m_modifiedFeatures; }
        }

        private Dictionary<string, Dictionary<int, int>> m_addedFeatures = new Dictionary<string, Dictionary<int, int>>();

        /// <summary>
        /// Gets a collection of added features, indexed by Layer name and Feature ID (FID).
        /// </summary>
        public Dictionary<string, Dictionary<int, int>> AddedFeatures
        {
            get { return m_addedFeatures; }
        }
        #endregion
        #region RequestData Serialization Methods
        /// <summary>
        /// Section layout: an int count, then one upper-case braced GlobalId string per deleted
        /// row. The count is written first as a placeholder and patched once the reader is
        /// exhausted. The map is shared with the modified and added sections of the same layer, so
        /// a GlobalId that turns up twice makes Add throw.
        /// </summary>
        private static void SerializeDeleted(FeatureLayer featureLayer, BinaryWriter bw, IDictionary<GlobalId, int> gidFidDictionary)
        {
            int deletedCount = 0;
            long cntPos = bw.BaseStream.Position;
            bw.Write(deletedCount);
            QueryFilter qf = new QueryFilter(null, true);
            using (FeatureDataReader fr = featureLayer.GetDataReader(qf, EditState.Deleted, new String[] { featureLayer.FidColumnName, featureLayer.GlobalIdColumnName}))
            {
                while (fr.Read())
                {
                    GlobalId gId = fr.GetGlobalId();
                    int Fid = fr.GetFid();
                    bw.Write(gId.ToString("B").ToUpper());
                    gidFidDictionary.Add(gId, Fid);
                    deletedCount++;
                }
            }

            long endPos = bw.BaseStream.Position;
            bw.BaseStream.Seek(cntPos, SeekOrigin.Begin);
            bw.Write(deletedCount);
            // With no rows, the stream is cut right after the count, so the section is just a
            // 4-byte zero.
            if (deletedCount == 0)
            {
                bw.BaseStream.SetLength(bw.BaseStream.Position);
            }
            else
            {
                bw.BaseStream.Seek(endPos, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Section layout: an int count and a long placeholder for the position of the offset
        /// table. Each modified row then follows as (int column index, new value) pairs for the
        /// columns that changed, closed by -1. Last comes the offset table of (GlobalId string,
        /// long row start) pairs. Example: a row whose only change is in column 3 is written as 3,
        /// the value, -1.
        /// </summary>
        private static void SerializeModified(FeatureLayer featureLayer, BinaryWriter bw, IDictionary<GlobalId, int> gidFidDictionary)
        {
            int editCount = 0;
            long cntPos = bw.BaseStream.Position;
            bw.Write(editCount);
            //Only write the offset index if there is an editcount greater than 0            
            long offsetPos = 0;
            bw.Write(offsetPos);
            Dictionary<GlobalId, long> offsetLut = new Dictionary<GlobalId, long>();
            using (FeatureDataReader fr = featureLayer.GetDataReader(null, EditState.Modified))
            {
                int shapeIdx = fr.GeometryColumnIndex;
                int gIdIdx = fr.GlobalIdColumnIndex;
                int FidIdx = fr.FidColumnIndex;
                object[] values = new object[fr.FieldCount];
                object[] originalValues = new object[fr.FieldCount];
                IList<DataColumn> columns = featureLayer.Columns;
                int fcnt = fr.FieldCount;
                while (fr.Read())
                {
                    fr.GetOriginalValues(originalValues);
                    // GlobalId and FID come from the original values, so the keys name the row as
                    // it was before it was edited.
                    GlobalId gId = (GlobalId)originalValues[gIdIdx];
                    int Fid = (int)originalValues[FidIdx];
                    // Offsets are absolute stream positions, so they include everything the
                    // request has written before this section.
                    offsetLut.Add(gId, bw.BaseStream.Position);
                    fr.GetValues(values);
                        ESRI.ArcGIS.Mobile.Geometries.Geometry mGeometry = values[shapeIdx] as ESRI.ArcGIS.Mobile.Geometries.Geometry;
                    for (int i = 0; i < fcnt; i++)
                    {
                        // A column is sent only when its current value differs from its original
                        // under Equals, which keeps unchanged fields out of the stream.
                        if (!originalValues[i].Equals(values[i]))
                        {
                            bw.Write(i);
                            if (i != shapeIdx)
                            {
                                FeatureLayer.WriteDBValue(bw, values[i], columns[i].DataType);
                            }
                            else
                            {
                                // Geometry is not written with WriteDBValue. It goes out as Esri
                                // shape bytes preceded by their length.
                                byte[] bytes = mGeometry.ExportToEsriShape();
                                bw.Write(bytes.Length);
                                bw.Write(bytes);
                            }
                        }
                    }
                    bw.Write(-1);
                    gidFidDictionary.Add(gId, Fid);
                    editCount++;
                }
                // The table starts after all rows, so its position is only known now and is
                // patched into the placeholder below.
                offsetPos = bw.BaseStream.Position;
                foreach (KeyValuePair<GlobalId, long> pair in offsetLut)
                {
                    bw.Write(pair.Key.ToString("B").ToUpper());
                    bw.Write(pair.Value);
                }
            }
            long endPos = bw.BaseStream.Position;
            bw.BaseStream.Seek(cntPos, SeekOrigin.Begin);
            bw.Write(editCount);
            // With no rows, the stream is cut after the count, which drops the 8-byte offset
            // placeholder, and the method returns before writing any offset.
            if (editCount == 0)
            {
                bw.BaseStream.SetLength(bw.BaseStream.Position);
                return;
            }
            // The stream is just past the count here, which is exactly where the offset
            // placeholder sits.
            bw.Write(offsetPos);
            bw.BaseStream.Seek(endPos, SeekOrigin.Begin);
        }

        /// <summary>
        /// Same layout as the modified section, but every column is written in column order with no
        /// index and no -1 terminator, since all values of an added row are new. Keys come from
        /// current values because an added row has no originals.
        /// </summary>
        private static void SerializeAdded(FeatureLayer featureLayer, BinaryWriter bw, IDictionary<GlobalId, int> gidFidDictionary)
        {
            int editCount = 0;
            long cntPos = bw.BaseStream.Position;
            bw.Write(editCount);
            //Only write the offset index if there is an editcount greater than 0            
            long offsetPos = 0;
            bw.Write(offsetPos);
            Dictionary<GlobalId, long> offsetLut = new Dictionary<GlobalId, long>();
            using (FeatureDataReader fr = featureLayer.GetDataReader(null, EditState.Added))
            {
                int shapeIdx = fr.GeometryColumnIndex;
                int gIdIdx = fr.GlobalIdColumnIndex;
                int FidIdx = fr.FidColumnIndex;
                int fcnt = fr.FieldCount;
                IList<DataColumn> columns = featureLayer.Columns;
                object[] values = new object[fcnt];
                while (fr.Read())
                {
                    fr.GetValues(values);
                    ESRI.ArcGIS.Mobile.Geometries.Geometry mGeometry = values[shapeIdx] as ESRI.ArcGIS.Mobile.Geometries.Geometry;
                    GlobalId gId = (GlobalId)values[gIdIdx];
                    int Fid = (int)values[FidIdx];
                    offsetLut.Add(gId, bw.BaseStream.Position);
                    for (int i = 0; i < fcnt; i++)
                    {
                        if (i != shapeIdx)
                        {
                            FeatureLayer.WriteDBValue(bw, values[i], columns[i].DataType);
                        }
                        else
                        {
                            byte[] bytes = mGeometry.ExportToEsriShape();
                            bw.Write(bytes.Length);
                            bw.Write(bytes);
                        }
                    }
                    gidFidDictionary.Add(gId, Fid);
                    editCount++;
                }
                offsetPos = bw.BaseStream.Position;
                foreach (KeyValuePair<GlobalId, long> pair in offsetLut)
                {
                    bw.Write(pair.Key.ToString("B").ToUpper());
                    bw.Write(pair.Value);
                }
            }
            long endPos = bw.BaseStream.Position;
            bw.BaseStream.Seek(cntPos, SeekOrigin.Begin);
            bw.Write(editCount);
            if (editCount == 0)
            {
                bw.BaseStream.SetLength(bw.BaseStream.Position);
                return;
            }
            bw.Write(offsetPos);
            bw.BaseStream.Seek(endPos, SeekOrigin.Begin);
        }
        #endregion
        #region StreamWritableRequest Members

        /// <summary>
        /// Orders layers as follows: unversioned before versioned, then by Workspace, then by
        /// numeric GeometryType, then by ascending Id. Example: two unversioned layers in the same
        /// workspace with equal geometry types and Ids 5 and 2 compare as 3, so Id 2 goes first.
        /// Both arguments are cast to FeatureLayer.
        /// </summary>
        private static int CompareMobileServiceLayers(MobileServiceLayer x, MobileServiceLayer y)
        {
            //Sort unversioned layers first
            if (!x.IsVersioned && y.IsVersioned)
                return -1;

            if (x.IsVersioned && !y.IsVersioned)
                return 1;

            //Layers of different workspaces are sorted on geodatabase name
            int comp = x.Workspace.CompareTo(y.Workspace);
            if (comp != 0)
                return comp;
            // sort on geometry type
            int xType = (int)(((FeatureLayer)x).GeometryType);
            int yType = (int)(((FeatureLayer)y).GeometryType);
            if (xType < yType)
                return -1;
            if (xType > yType)
                return 1;
            //Sort on id, lowest first
            return x.Id - y.Id;
        }

        /// <summary>
        /// Writes the requestData to a BinaryWriter.
        /// </summary>
        /// <param name="bw">The BinaryWriter instance that writes the requestData to.</param>
        /// <returns>false when there are not editedfeatures, otherwise true;</returns>
        protected override bool GetRequestData(BinaryWriter bw)
        {
            // When Validate left no layers, nothing is written and the request reports no data.
            if (m_layers.Count == 0)
                return false;

            base.GetRequestData(bw);

            // Sorting fixes the order in which layers appear in the stream.
            m_layers.Sort(CompareMobileServiceLayers);
            // A short layer count placeholder. It is patched below with the number of layers that
            // actually had edits.
            long lCntPos = bw.BaseStream.Position;
            bw.Write((short)m_layers.Count);
            int cnt = 0;
            Dictionary<GlobalId, int> gidFidDictionary = new Dictionary<GlobalId, int>();
            foreach (FeatureLayer featLayer in m_layers)
            {
                // Per layer: short Id, VersionName, a short column count and the column names,
                // then the deleted, modified and added sections.
                long layerStartPos = bw.BaseStream.Position;
                bw.Write((short)featLayer.Id);
                bw.Write(featLayer.VersionName);

                int fCnt = featLayer.Columns.Count;
                bw.Write((short)fCnt);
                foreach (DataColumn col in featLayer.Columns)
                {
                    bw.Write(col.ColumnName);
                }
                SerializeDeleted(featLayer, bw, gidFidDictionary);
                SerializeModified(featLayer, bw, gidFidDictionary);
                SerializeAdded(featLayer, bw, gidFidDictionary);
                // An empty map means none of the three sections read a row. The stream is cut back
                // to where this layer began, which removes its header too, and the same map is
                // reused for the next layer.
                if (gidFidDictionary.Count == 0)
                {
                    gidFidDictionary.Clear();
                    //if truncate doesn't work
                    bw.BaseStream.Seek(layerStartPos, SeekOrigin.Begin);
                    bw.BaseStream.SetLength(layerStartPos);
                }
                else
                {
                    // A non-empty map is stored under the layer Id and replaced by a fresh one so
                    // that maps never mix across layers. A second Add for the same Id would throw,
                    // which is why Resubmit clears the maps.
                    m_gidFidDictionaries.Add(featLayer.Id, gidFidDictionary);
                    gidFidDictionary = new Dictionary<GlobalId, int>();
                    cnt++;
                }
            }
            // No layer had edits, so the request reports that there is nothing to send.
            if (cnt == 0)
                return false;

            bw.BaseStream.Seek(lCntPos, SeekOrigin.Begin);
            bw.Write((short)cnt);
            return true;
        }
        #endregion
        #region Request Processing
        /// <summary>
        /// Processes the response from the service. When processing a response the service information is processed 
        /// first; to provide information on the capabilities of the service.
        /// </summary>
        /// <param name="responseData">The <see cref="RequestResponse"/> instance that holds the data of the response.</param>
        protected override void ProcessResponse(RequestResponse responseData)
        {
            base.ProcessResponse(responseData);
            List<Transaction> transList = new List<Transaction>();
            using (BinaryReader br = responseData.CreateCurrentReader())
            {
                // The response is a run of layer blocks, each headed by a short layer id, and a
                // negative id ends the run. Each block holds an int error count with (GlobalId,
                // message) pairs, an int count of deleted GlobalIds, and an int count of
                // (GlobalId, server FID) pairs.
                int layerId = br.ReadInt16();
                while (layerId >= 0)
                {
                    // The layer and its map are looked up by the id the service returned.
                    FeatureLayer fLayer = m_layers.Find(delegate(MobileServiceLayer l) { return l.Id == layerId; }) as FeatureLayer;
                    Dictionary<GlobalId, int> gidFidDictionary;
                    m_gidFidDictionaries.TryGetValue(layerId, out gidFidDictionary);
                    #region catch Feature Edit errors
                    int errCount = br.ReadInt32();
                    if (errCount != 0)
                    {
                        Dictionary<int, string> layErr = new Dictionary<int, string>();
                        m_errors.Add(fLayer.Name, layErr);
                        for (int o = 0; o < errCount; o++)
                        {
                            GlobalId gId = new GlobalId(br.ReadString());
                            string err = br.ReadString();
                            int fId;
                            // An unknown GlobalId leaves fId at its default of 0.
                            gidFidDictionary.TryGetValue(gId, out fId);
                            layErr.Add(fId, err);
                        }
                    }
                    #endregion

                    #region compile the editresults
                    int cnt = br.ReadInt32();
                    int[] deletedList = new int[cnt];
                    for (int i = 0; i < cnt; i++)
                    {
                        GlobalId gId = new GlobalId(br.ReadString());
                        int Fid;
                        gidFidDictionary.TryGetValue(gId, out Fid);
                        deletedList[i] = Fid;
                    }
                    if (cnt > 0)
                        m_deletedFeatures.Add(fLayer.Name, new List<int>(deletedList));

                    cnt = br.ReadInt32();
                    int[] fids = new int[cnt];
                    int[] vfids = new int[cnt];
                    List<int> modifiedFids = new List<int>();
                    Dictionary<int, int> addedFids = new Dictionary<int, int>();
                    for (int i = 0; i < cnt; i++)
                    {
                        GlobalId gId = new GlobalId(br.ReadString());
                        int vFid = br.ReadInt32();
                        int Fid;
                        gidFidDictionary.TryGetValue(gId, out Fid);
                        fids[i] = Fid;
                        vfids[i] = vFid;
                        // A server FID equal to the local FID marks a modified row. A different
                        // one marks an added row whose local FID maps to the FID the service gave
                        // it. Example: local 40 returned as 40 goes to ModifiedFeatures, and local
                        // 12 returned as 845 is stored as AddedFeatures[layer name][12] = 845.
                        if (Fid == vFid)
                            modifiedFids.Add(Fid);
                        else
                            addedFids.Add(Fid, vFid);
                    }
                    if (modifiedFids.Count > 0)
                        m_modifiedFeatures.Add(fLayer.Name, modifiedFids);
                    if (addedFids.Count > 0)
                        m_addedFeatures.Add(fLayer.Name, addedFids);
                    #endregion

                    #region Create and processing transactions
                    // A transaction is started only when the service reported deletions or
                    // modified/added rows for the layer. Its parallel arrays pair each local FID
                    // in fids with the server FID at the same index in vfids.
                    // BeginExecuteTransaction only starts fLayer.CommitEdits, so all layers'
                    // commits are under way before any is awaited.
                    if (deletedList.Length > 0 || fids.Length > 0)
                    {
                        CommitEditsTransaction trans = new CommitEditsTransaction(deletedList, fids, vfids);
                        transList.Add(trans);
                        TransactionManager.BeginExecuteTransaction(fLayer.CommitEdits, trans);
                    }
                    #endregion
                    layerId = br.ReadInt16();
                }
            }
            // Waits for the transactions in the order they were started. The first exception
            // completes the request with that error and stops waiting for the rest, and transList
            // is cleared in either case.
            try
            {
                foreach (Transaction trans in transList)
                {
                    TransactionManager.EndExecuteTransaction(trans);
                }
            }
            catch (Exception ex)
            {
                OnRequestCompleted(ex);
                return;
            }
            finally
            {
                transList.Clear();
            }
        }



        #endregion
    }
}

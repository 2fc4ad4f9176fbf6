// Stand-in for the maker's SOAP enumerations (members named by the callers, plus the first values where the
// callers only print an enumeration's names).
namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    /// <summary>
    /// The server's esriGeometryType also names kinds such as path, ring, bag and multipatch, but
    /// this one holds only the six shown. Any other type name fails to parse in
    /// StoreMap.GeometryType, which then gives esriGeometryNull.
    /// </summary>
    public enum esriGeometryType { esriGeometryNull, esriGeometryPoint, esriGeometryMultipoint, esriGeometryPolyline, esriGeometryPolygon, esriGeometryEnvelope }
    public enum esriFieldType { esriFieldTypeSmallInteger, esriFieldTypeInteger, esriFieldTypeSingle, esriFieldTypeDouble, esriFieldTypeString, esriFieldTypeDate, esriFieldTypeOID, esriFieldTypeGeometry, esriFieldTypeBlob, esriFieldTypeRaster, esriFieldTypeGUID, esriFieldTypeGlobalID, esriFieldTypeXML }
    public enum esriUnits { esriUnknownUnits, esriInches, esriPoints, esriFeet, esriYards, esriMiles, esriNauticalMiles, esriMillimeters, esriCentimeters, esriMeters, esriKilometers, esriDecimalDegrees, esriDecimeters }
    public enum esriImageFormat { esriImageNone, esriImageBMP, esriImageJPG, esriImageDIB, esriImageTIFF, esriImagePNG, esriImagePNG24, esriImageEMF, esriImagePS, esriImagePDF, esriImageAI, esriImageGIF, esriImageSVG, esriImagePNG32, esriImageJPGPNG, esriImageKML }
    public enum esriImageReturnType { esriImageReturnURL, esriImageReturnMimeData }
    public enum esriCachedMapServiceType { esriCachedMapServiceTypeNone, esriCachedMapServiceTypeTile, esriCachedMapServiceTypeLayerTile }
    public enum esriIdentifyOption { esriIdentifyTopmost, esriIdentifyAllLayers, esriIdentifyVisibleLayers }
    public enum esriFindOption { esriFindAllLayers, esriFindVisibleLayers }
    public enum esriSpatialRelEnum { esriSpatialRelUndefined, esriSpatialRelIntersects, esriSpatialRelEnvelopeIntersects, esriSpatialRelIndexIntersects, esriSpatialRelTouches, esriSpatialRelOverlaps, esriSpatialRelCrosses, esriSpatialRelWithin, esriSpatialRelContains, esriSpatialRelRelation }
    public enum esriSearchOrder { esriSearchOrderSpatial, esriSearchOrderAttribute }
    public enum esriQueryResultFormat { esriQueryResultRecordSetAsObject, esriQueryResultKMLAsMime, esriQueryResultKMLAsURL }
    public enum esriGDSTransportType { esriGDSTransportTypeEmbedded, esriGDSTransportTypeUrl }
    public enum esriGPParameterDirection { esriGPParameterDirectionInput, esriGPParameterDirectionOutput }
    public enum esriGPParameterType { esriGPParameterTypeRequired, esriGPParameterTypeOptional, esriGPParameterTypeDerived }
    public enum esriExecutionType { esriExecutionTypeSynchronous, esriExecutionTypeAsynchronous }
    public enum esriJobStatus { esriJobNew, esriJobSubmitted, esriJobWaiting, esriJobExecuting, esriJobSucceeded, esriJobFailed, esriJobTimedOut, esriJobCancelling, esriJobCancelled, esriJobDeleting, esriJobDeleted }
    public enum esriJobMessageType { esriJobMessageTypeInformative, esriJobMessageTypeProcessDefinition, esriJobMessageTypeProcessStart, esriJobMessageTypeProcessStop, esriJobMessageTypeWarning, esriJobMessageTypeError, esriJobMessageTypeEmpty, esriJobMessageTypeAbort }
    public enum esriWorkspaceType { esriFileSystemWorkspace, esriLocalDatabaseWorkspace, esriRemoteDatabaseWorkspace }
    public enum esriVersionAccess { esriVersionAccessPrivate, esriVersionAccessPublic, esriVersionAccessProtected }
    public enum esriReplicaAccessType { esriReplicaAccessNone, esriReplicaAccessReadOnly, esriReplicaAccessReadWrite }
    public enum esriReplicaModelType { esriModelTypeFullGeodatabase, esriModelTypeSimple }
    public enum esriReplicaReconcilePolicyType { esriReplicaResolveConflictsNone, esriReplicaChildWins, esriReplicaParentWins }
    public enum esriReplicaRole { esriReplicaRoleNone, esriReplicaRoleParent, esriReplicaRoleChild }
    public enum esriReplicaState { esriReplicaStateNone, esriReplicaStateSendingData, esriReplicaStateWaitingForData }
    public enum esriGlobeLayerBaseOption { esriGlobeLayerBaseNone, esriGlobeLayerBaseShape, esriGlobeLayerBaseLayer, esriGlobeLayerBaseExpression }
    public enum esriGlobeDataType { esriGlobeDataElevation, esriGlobeDataImagery, esriGlobeDataVector }
    public enum esriExtrusionType { esriExtrusionNone, esriExtrusionBase, esriExtrusionAbsolute }
    public enum esri3DFaceCulling { esriFaceCullingNone, esriFaceCullingFront, esriFaceCullingBack }
    public enum esriGlobeImageSamplingMode { esriGlobeImageSamplingNearest, esriGlobeImageSamplingBilinear }
    public enum esriImageServiceDataType { esriImageServiceDataTypeGeneric, esriImageServiceDataTypeElevation, esriImageServiceDataTypeThematic, esriImageServiceDataTypeRGB }
    public enum rstPixelType { PT_U1, PT_U2, PT_U4, PT_U8, PT_S8, PT_U16, PT_S16, PT_U32, PT_S32, PT_F32, PT_F64, PT_C64, PT_C128, PT_UNKNOWN }
    public enum rstResamplingTypes { RSP_NearestNeighbor, RSP_BilinearInterpolation, RSP_CubicConvolution, RSP_Majority }
    public enum esriNAServerLayerType { esriNAServerRouteLayer, esriNAServerClosestFacilityLayer, esriNAServerServiceAreaLayer }
    public enum esriNATravelDirection { esriNATravelDirectionFromFacility, esriNATravelDirectionToFacility }
    public enum esriNAOutputLineType { esriNAOutputLineNone, esriNAOutputLineStraight, esriNAOutputLineTrueShape }
    public enum esriNAOutputPolygonType { esriNAOutputPolygonNone, esriNAOutputPolygonSimplified, esriNAOutputPolygonDetailed }
    public enum esriNetworkForwardStarBacktrack { esriNFSBAllowBacktrack, esriNFSBNoBacktrack, esriNFSBAtDeadEndsOnly }
    public enum esriNetworkAttributeDataType { esriNADTInteger, esriNADTFloat, esriNADTDouble, esriNADTBoolean }
    public enum esriNetworkAttributeUnits { esriNAUUnknown, esriNAUMeters, esriNAUKilometers, esriNAUMiles, esriNAUMinutes }
    public enum esriNetworkAttributeUsageType { esriNAUTCost, esriNAUTDescriptor, esriNAUTRestriction, esriNAUTHierarchy }
    public enum esriNetworkElementType { esriNETJunction, esriNETEdge, esriNETTurn }
    public enum esriNetworkSourceType { esriNSTJunctionFeature, esriNSTEdgeFeature, esriNSTTurnFeature, esriNSTSystemJunction }
}

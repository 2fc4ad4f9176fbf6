/*
 * A KML request handler for a raster job parameter: it passes every route part to the base handler
 * and supplies a KMZ formatter named after the parameter.
 */
namespace ESRI.ArcGIS.REST.GPServer
{
	using System;
	using System.Web;
	
	internal class GPRasterParamKmlRequestHandler : GPParameterRequestHandler
	{		
		public GPRasterParamKmlRequestHandler(HttpContext context, 
												string folder,
												string GPServiceName, 
												string taskName, 
												string jobID,
												string paramRequestType,
												string paramName) : 
												base(context, folder, GPServiceName, taskName, jobID, paramRequestType, paramName)
		{
			
		}
				
		/// <summary>
		/// Returns a KmzFormatter for GPValues.
		/// </summary>
		/// <returns></returns>
        protected override ResponseFormatter GetFormatter()
		{
			// Derives the file name: null when ParameterInfo is missing, "param" when the name is
			// empty, otherwise spaces and slashes become underscores, e.g. "Out Raster/1" becomes
			// "Out_Raster_1".
			string paramName = null;
			if (ParameterInfo != null)
				paramName = String.IsNullOrEmpty(ParameterInfo.Name) ? "param" : ParameterInfo.Name.Replace(' ', '_').Replace("/", "_");
			
			return new GPRasterParamKmzFormatter(this, paramName);
		}
	}
}

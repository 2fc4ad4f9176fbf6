/*
 * Holds the settings of a geoprocessing service as string entries in the _properties store
 * inherited from ServiceInfo, and exposes them as properties. Most properties go through
 * getProperty and setProperty. Source, LocalJobsDir, ShowMessages, MaximumRecords and
 * ExecutionType read or write _properties directly and supply their own fallbacks.
 * SetPublishDefault layers defaults on top of the base ones. GetFromJSONStringDictionary loads
 * these settings from a parsed JSON dictionary, and GetAsJSONString writes them back under the
 * same JSON key names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlTypes;
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.ServerManager
{
	[Serializable]
	public class GPServiceInfo : ServiceInfo, IGPServiceInfo
	{
		public GPServiceInfo()
			: base("GPServer")
		{

		}
		public override string Source
		{
			get
			{
				return _properties["MapFile"];
			}
		}

		public string MapFile
		{
			get
			{
				return getProperty("MapFile");
			}
			set
			{
				setProperty("MapFile", value);
			}
		}

		public string DataFrame
		{
			get
			{
				return getProperty("DataFrame");
			}
			set
			{
				setProperty("DataFrame", value);
			}
		}

		public string MapServer
		{
			get
			{
				return getProperty("MapServer");
			}
			set
			{
				setProperty("MapServer", value);
			}
		}

		/// <summary>
		/// Stored under the key JobsDirectory, while the JSON methods below name it JobsDir.
		/// </summary>
		public string JobsDir
		{
			get
			{
				return getProperty("JobsDirectory");
			}
			set
			{
				setProperty("JobsDirectory", value);
			}

		}

		public string LocalJobsDir
		{
			get
			{
				// An absent entry reads as the string false instead of null; ShowMessages below
				// does the same.
				if (_properties["LocalJobsDir"] == null)
					return "false";
				return _properties["LocalJobsDir"];
			}
			set
			{
				setProperty("LocalJobsDir", value);
			}

		}
		/// <summary>
		/// Stored under JobsVirtualDirectory, while the JSON key is VirtualJobsDir.
		/// </summary>
		public string VirtualJobsDir
		{
			get
			{
				return getProperty("JobsVirtualDirectory");
			}
			set
			{
				setProperty("JobsVirtualDirectory", value);
			}

		}

		public string OutputDir
		{
			get
			{
				return getProperty("OutputDir");
			}
			set
			{
				setProperty("OutputDir", value);
			}

		}

		public string VirtualOutputDir
		{
			get
			{
				return getProperty("VirtualOutputDir");
			}
			set
			{
				setProperty("VirtualOutputDir", value);
			}

		}

		public string ToolBox
		{
			get
			{
				return getProperty("Toolbox");
			}
			set
			{
				setProperty("Toolbox", value);
			}

		}

		public string ShowMessages
		{
			get
			{
				if (_properties["ShowMessages"] == null)
					return "false";
				return _properties["ShowMessages"];
			}
			set
			{
				setProperty("ShowMessages", value);

			}

		}

		/// <summary>
		/// Kept as a decimal string, so setting 500 stores "500", which reads back as 500. An
		/// absent entry reads as 0, and a stored value that is not an integer makes int.Parse throw
		/// FormatException.
		/// </summary>
		public int MaximumRecords
		{
			get
			{
				if (_properties["MaximumRecords"] == null)
					return 0;
				return int.Parse(_properties["MaximumRecords"]);
			}
			set
			{
				_properties["MaximumRecords"] = value.ToString();
			}

		}

		public ExecutionTypeEnum ExecutionType
		{
			get
			{
				// If the entry is missing or names no member, Enum.Parse throws and the empty
				// catch keeps this default.
				ExecutionTypeEnum type = ExecutionTypeEnum.Asynchronous;
				try
				{
					type = (ExecutionTypeEnum)Enum.Parse(typeof(ExecutionTypeEnum), _properties["ExecutionType"]);
				}
				catch (Exception ex)
				{
				}
				return type;
			}
			set
			{
				_properties["ExecutionType"] = value.ToString();
			}
		}

		public override void SetPublishDefault()
		{
			base.SetPublishDefault();
			MaximumRecords = 500;
			ExecutionType = ExecutionTypeEnum.Asynchronous;
			JobsDir = "::use_first";
			OutputDir = "::use_first";

		}

		/// <summary>
		/// Every key read here must be present in dict, because its indexer throws
		/// KeyNotFoundException for a missing key. A null value becomes an empty string through
		/// Convert.ToString.
		/// </summary>
		public override void GetFromJSONStringDictionary(Dictionary<string, object> dict, IExtensionManager extManager)
		{
			base.GetFromJSONStringDictionary(dict, extManager);

			MapFile = Convert.ToString(dict["MapFile"]);

			DataFrame = Convert.ToString(dict["DataFrame"]);

			MapServer = Convert.ToString(dict["MapServer"]);

			JobsDir = Convert.ToString(dict["JobsDir"]);

			LocalJobsDir = Convert.ToString(dict["LocalJobsDir"]);

			VirtualJobsDir = Convert.ToString(dict["VirtualJobsDir"]);

			OutputDir = Convert.ToString(dict["OutputDir"]);

			VirtualOutputDir = Convert.ToString(dict["VirtualOutputDir"]);

			ToolBox = Convert.ToString(dict["ToolBox"]);

			ShowMessages = Convert.ToString(dict["ShowMessages"]);

			MaximumRecords = JSONHelper.GetIntegerValueFromDictionary(dict, "MaximumRecords");

			// Unlike the ExecutionType getter, a value that does not parse throws here instead of
			// falling back. Enum.Parse accepts either a member name or its numeric value as text.
			ExecutionType = (ExecutionTypeEnum)Enum.Parse(typeof(ExecutionTypeEnum), Convert.ToString(dict["ExecutionType"]));

		}

		public override string GetAsJSONString()
		{

			// Each value goes through the serializer, so strings come out quoted and escaped and
			// MaximumRecords comes out as a bare number.
			JavaScriptSerializer serializer = new JavaScriptSerializer();
			StringBuilder sb = new StringBuilder();

			sb.Append("{");
			string mapFileString = serializer.Serialize(MapFile);
			sb.AppendFormat("\"MapFile\":{0},", mapFileString);
			string dataFrameString = serializer.Serialize(DataFrame);
			sb.AppendFormat("\"DataFrame\":{0},", dataFrameString);
			string mapServerString = serializer.Serialize(MapServer);
			sb.AppendFormat("\"MapServer\":{0},", mapServerString);
			string jobsDirString = serializer.Serialize(JobsDir);
			sb.AppendFormat("\"JobsDir\":{0},", jobsDirString);
			string localJobsDirString = serializer.Serialize(LocalJobsDir);
			sb.AppendFormat("\"LocalJobsDir\":{0},", localJobsDirString);
			string virtualJobsDirString = serializer.Serialize(VirtualJobsDir);
			sb.AppendFormat("\"VirtualJobsDir\":{0},", virtualJobsDirString);
			string outputDirString = serializer.Serialize(OutputDir);
			sb.AppendFormat("\"OutputDir\":{0},", outputDirString);
			string virtualOutputDirString = serializer.Serialize(VirtualOutputDir);
			sb.AppendFormat("\"VirtualOutputDir\":{0},", virtualOutputDirString);
			string toolBoxString = serializer.Serialize(ToolBox);
			sb.AppendFormat("\"ToolBox\":{0},", toolBoxString);
			string ShowMessageString = serializer.Serialize(ShowMessages);
			sb.AppendFormat("\"ShowMessages\":{0},", ShowMessageString);
			string maximumRecordsString = serializer.Serialize(MaximumRecords);
			sb.AppendFormat("\"MaximumRecords\":{0},", maximumRecordsString);
			string executionTypeString = serializer.Serialize(ExecutionType);
			sb.AppendFormat("\"ExecutionType\":{0},", executionTypeString);

			// A comma already follows ExecutionType and the closing brace comes next. The result
			// is therefore valid JSON only if SerializeAsJSON returns one or more members without
			// braces of their own.
			sb.Append(SerializeAsJSON());
			sb.Append("}");

			return sb.ToString();

		}
	}
}

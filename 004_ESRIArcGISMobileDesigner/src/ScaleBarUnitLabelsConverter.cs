/*
 * Type converter for scale bar unit label objects. It parses comma-separated text into a metric or
 * US customary label object, created by reflection from the ArcGIS Mobile assembly that the type
 * resolution service supplies. For code serialization it describes a value through its
 * parameterless constructor. Being an ExpandableObjectConverter, it also lets the property grid
 * expand the object.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;


namespace ESRI.ArcGIS.Mobile.Designer
{
	internal class ScaleBarUnitLabelsConverter : ExpandableObjectConverter
	{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (sourceType == typeof(string))
      {
        return true;
      }
      return base.CanConvertFrom(context, sourceType);
    }
    /// <summary>
    /// Reporting InstanceDescriptor support lets the code serializer ask ConvertTo for a
    /// constructor-based description.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type sourceType)
    {
      if (sourceType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
      {
        return true;
      }
      return base.CanConvertTo(context, sourceType);
    }
    public override string ToString()
    {
      return this.GetType().Name;
    }
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string)
      {
        try
        {
          string strVal = (string)value;
          // Example: "km,m,cm" gives three parts and builds MetricUnitLabels with Kilometer "km",
          // Meter "m" and Centimeter "cm". "mi,yd,ft,in" gives four parts and builds
          // USCustomaryUnitLabels. Parts are not trimmed, so a space after a comma stays in the
          // label.
          string[] args = strVal.Split(new char[] { ',' });
          int iCnt = args.Length;

          ITypeResolutionService trs = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
				  System.Reflection.AssemblyName dllName = new System.Reflection.AssemblyName("ESRI.ArcGIS.Mobile");
				  System.Reflection.Assembly arcgismobileassembly = trs.GetAssembly(dllName);
          // Any other part count goes to the base converter, which does not convert strings and
          // throws.
          if (iCnt == 3)
          {
						object oUnitLabels = arcgismobileassembly.CreateInstance("ESRI.ArcGIS.Mobile.MetricUnitLabels");
            Type t = oUnitLabels.GetType();
            System.Reflection.PropertyInfo pi = t.GetProperty("Kilometer");
            pi.SetValue(oUnitLabels, args[0], null);
            pi = t.GetProperty("Meter");
            pi.SetValue(oUnitLabels, args[1], null);
            pi = t.GetProperty("Centimeter");
            pi.SetValue(oUnitLabels, args[2], null);
            return oUnitLabels;
          }
          else if (iCnt == 4)
          {
						object oUnitLabels = arcgismobileassembly.CreateInstance("ESRI.ArcGIS.Mobile.USCustomaryUnitLabels");
            Type t = oUnitLabels.GetType();
            System.Reflection.PropertyInfo pi = t.GetProperty("Miles");
            pi.SetValue(oUnitLabels, args[0], null);
            pi = t.GetProperty("Yards");
            pi.SetValue(oUnitLabels, args[1], null);
            pi = t.GetProperty("Feet");
            pi.SetValue(oUnitLabels, args[2], null);
            pi = t.GetProperty("Inches");
            pi.SetValue(oUnitLabels, args[3], null);
            return oUnitLabels;
          }
          else
            return base.ConvertFrom(context, culture, value);
        }
        catch
        {
          // Every failure in the block, including the base converter's exception or a missing
          // context, service, assembly, type or property, surfaces as a plain ArgumentException
          // without the inner exception.
          throw new ArgumentException();
        }
      }
      else
      {
        return base.ConvertFrom(context, culture, value);
      }
    }
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // Only a non-null value whose type has a public parameterless constructor gets an
      // InstanceDescriptor. isComplete false tells the serializer it must also write out the
      // object's properties.
      if (destinationType == typeof(InstanceDescriptor) && value != null)
      {
        System.Reflection.ConstructorInfo ci = value.GetType().GetConstructor(Type.EmptyTypes);
        if (ci != null)
          return new InstanceDescriptor(ci, null, false);
      }
      // Every other case returns the value's ToString, whatever destination type was requested.
      return value.ToString();
    }
 	}
}

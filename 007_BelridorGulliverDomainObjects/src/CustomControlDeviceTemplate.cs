/*
 * Handles a user-drawn control template. Its look is a circle, square or rectangle with a colour
 * code, held as an IControlCustomImageParam under Parameter.CustomControlData. The image from the
 * control image provider serves as the canvas, palette and layout report image alike. Changing the
 * shape or colour redraws the graphical data of every control station that uses the template and
 * raises change notices for the images. The shape is saved as JSON with type names in the
 * CustomControlData column, beside the model number and description. It is read back by matching
 * the recorded type name against a fixed list of the three shape classes.
 */
using System;
using Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.DomainObjects
{
    public class CustomControlDeviceTemplate : DeviceTemplateBase
    {
        internal CustomControlDeviceTemplate(DeviceTemplateParameters parameters) : base(parameters)
        {
        }

        private CustomControlDeviceTemplate(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent) : base(deviceParameters, belridorParent)
        {
        }

        public override CanvasImage CanvasImage
        {
            get
            {
                if (iControlImageProvider != null)
                {
					// The shape parameters are read from the template on every call, so the image
					// follows the latest shape and colour.
					IControlCustomImageParam _iControlCustomImageParam = DeviceTemplateParameters.GetProperty<IControlCustomImageParam>(Parameter.CustomControlData);
					// Built-in templates label the image with the template Name, and this writes
					// Text onto the stored parameter object itself. User-defined templates keep
					// the Text already stored.
					if (!IsUserDefined)
					{
						_iControlCustomImageParam.Text = Name;
					}

					return iControlImageProvider.GetCanvasImage(_iControlCustomImageParam);

				}
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Returns the same image as CanvasImage, so it also changes whenever the shape or colour
        /// changes.
        /// </summary>
        public override CanvasImage PaletteImage
        {
            get
            {

                return CanvasImage;
            }
        }
        /// <summary>
        /// Returns the same image as CanvasImage.
        /// </summary>
        public override CanvasImage LayoutReportImage
        {
            get
            {
                return CanvasImage;
            }
        }

        public string ShapeColor 
        { 
            get 
            {
                return GetProperty<IControlCustomImageParam>(Parameter.CustomControlData).ColorCode;
            }
            set
            {
                // Edits the colour on the existing parameter object instead of replacing it, then
                // redraws the stations that use the template.
                GetProperty<IControlCustomImageParam>(Parameter.CustomControlData).ColorCode = value;
                OnCustomControlDataChanged();
                OnPropertyChanged(nameof(CanvasImage));
                OnPropertyChanged(nameof(PaletteImage));
            } 
        }
        public ControlCustomImageType ImageType 
        { 
            get 
            {
                return GetProperty<IControlCustomImageParam>(Parameter.CustomControlData).ControlCustomImageType;
            }
            set
            {
                // A new parameter object of the chosen shape is built with the current ShapeColor
                // passed in, so a shape change keeps the colour. Any enum value other than the
                // three listed leaves the stored parameter null.
                IControlCustomImageParam imgParam = null;
                switch (value)
                {
                    case ControlCustomImageType.Circle:
                        imgParam = new ControlCircleImageParam(ShapeColor);
                        break;
                    case ControlCustomImageType.Square:
                        imgParam = new ControlSquareImageParam(ShapeColor);
                        break;

                    case ControlCustomImageType.Rectangle:
                        imgParam = new ControlRectangleImageParam(ShapeColor);
                        break;
                }
                DeviceTemplateParameters.SetProperty(Parameter.CustomControlData, imgParam);
				OnCustomControlDataChanged();
				OnPropertyChanged(nameof(CanvasImage));
                OnPropertyChanged(nameof(PaletteImage));
            }
        }

        internal static CustomControlDeviceTemplate Create(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
        {
            return new CustomControlDeviceTemplate(deviceParameters, belridorParent);
        }

        private void OnCustomControlDataChanged()
        {
            // Each template user is cast to ControlStationDevice, and the default graphical object
            // of its parent ControlStation is updated with the new shape data.
            foreach(IDeviceTemplateUser deviceTemplateUser in GetTemplateUsers())
            {
                ControlStation controlStation = (deviceTemplateUser as ControlStationDevice).BelridorParent as ControlStation;
                controlStation.DefaultAssignedGraphicalObject.UpdateGraphicalData(true);
            }
        }

        protected override void InitializeSpecificProperties(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            DeviceTemplateParameters.SetProperty(Parameter.ModelNumber, reader.GetString("ModelNumber"));
            DeviceTemplateParameters.SetProperty(Parameter.Description, reader.GetString("Description"));
            // The stored JSON is turned back into one of the three shape classes by
            // DeserializeCustomControlData.
            DeviceTemplateParameters.SetProperty(Parameter.CustomControlData, DeserializeCustomControlData(reader.GetString("CustomControlData")));
            SuppressEvent = false;
        }

        /// <summary>
        /// The only concrete types DeserializeCustomControlData will build from an object's $type
        /// value. Their full names must match what the save path writes.
        /// </summary>
        private static readonly Type[] customControlImageTypes = { typeof(ControlCircleImageParam), typeof(ControlSquareImageParam), typeof(ControlRectangleImageParam) };

        private static IControlCustomImageParam DeserializeCustomControlData(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            // JSON that is not an object, such as the literal null, is converted directly without
            // any type lookup.
            JToken token = JToken.Parse(json);
            if (!(token is JObject data))
            {
                return token.ToObject<IControlCustomImageParam>(new JsonSerializer());
            }
            // The $type value is split at commas. For "Ns.ControlCircleImageParam, Asm" this gives
            // the type name "Ns.ControlCircleImageParam" and the assembly "Asm". With no comma the
            // assembly is null and any assembly is accepted. A missing $type gives an empty name
            // that matches no listed type.
            string[] typeNameParts = ((string)data["$type"] ?? string.Empty).Split(',');
            string typeName = typeNameParts[0].Trim();
            string assemblyName = typeNameParts.Length > 1 ? typeNameParts[1].Trim() : null;
            foreach (Type type in customControlImageTypes)
            {
                // A listed type is chosen only when its full name matches and, if an assembly was
                // given, its assembly short name matches too. The object is then built as that
                // exact type, so the type can only come from the list.
                if (type.FullName == typeName && (assemblyName == null || type.Assembly.GetName().Name == assemblyName))
                {
                    return (IControlCustomImageParam)data.ToObject(type, new JsonSerializer());
                }
            }
            // An object whose $type is absent or names a type outside the list is rejected rather
            // than built.
            throw new JsonSerializationException("Unexpected custom control data type: " + typeName);
        }

        protected override void WriteSpecificProperties(IWriter writer)
        {
            int? value = null;
            bool? valueBool = null;

            // Columns that belong to other template types, colour included, are written as null.
            writer.Write("ColorInfoId", value);
            writer.Write("PowerPanelModelSolutionId", value);
            writer.Write("HardwareModelSolutionId", value);
            writer.Write("PowerSupplyModelInfoId", value);
            writer.Write("ShadeGroupCount", value);
            writer.Write("UseLensMaskingKit", valueBool);
            writer.Write("UseRecessedMountingBracket", valueBool);
            writer.Write("RequiresTranslucentLid", valueBool);
            writer.Write("RequiresPicoPedestal", valueBool);
            writer.Write("RequiresReplacementKey", valueBool);
            writer.Write("RequiresBackBox", valueBool);
            writer.Write("RequiresThirdPartySwitch", valueBool);
            writer.Write("ModelNumber", DeviceTemplateParameters.GetProperty<string>(Parameter.ModelNumber));
            writer.Write("Description", DeviceTemplateParameters.GetProperty<string>(Parameter.Description));
            // TypeNameHandling.Objects writes a $type on each object. DeserializeCustomControlData
            // reads that value to choose the shape class on load.
            writer.Write("CustomControlData", JsonConvert.SerializeObject(DeviceTemplateParameters.GetProperty<IControlCustomImageParam>(Parameter.CustomControlData), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Objects }));
        }
    }
}

/*
 * Wraps an EngravingStyle domain object so control station views can read and edit its font type,
 * size and alignment. Every property reads and writes the domain object directly. FontSize and
 * FontAlignment also raise their own change notification after writing, while FontType does not.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    public class EngravingStyleModelView : DomainObjectModelViewBase,
                                        IParentModelViewType<ControlStationModelView, ControlStation>
    {
        /// <summary>
        /// The names of the domain object's properties whose changes this model view follows.
        /// </summary>
        private static class Property
        {
            public const string FontAlignment = "FontAlignment";
            public const string FontSize = "FontSize";
        }

        internal EngravingStyle EngravingStyle
        {
            get
            {
                // Every property goes through this cast, so the wrapped domain object must be an
                // EngravingStyle.
                return (EngravingStyle)base.DomainObject;
            }
        }

        /// <summary>
        /// Property reference
        /// </summary>
        public EngravingFont FontType
        {
            get { return EngravingStyle.FontType; }
            set { EngravingStyle.FontType = value; }
        }

        /// <summary>
        /// Property reference
        /// </summary>
        public int FontSize
        {
            get { return EngravingStyle.FontSize; }
            set
            {
                EngravingStyle.FontSize = value;
                this.OnPropertyChanged(Property.FontSize);
            }
        }

        /// <summary>
        /// Property reference
        /// </summary>
        public EngravingJustifications FontAlignment
        {
            get { return EngravingStyle.FontAlignment; }
            set
            {
                EngravingStyle.FontAlignment = value;
                this.OnPropertyChanged(Property.FontAlignment);
            }
        }
    }
}

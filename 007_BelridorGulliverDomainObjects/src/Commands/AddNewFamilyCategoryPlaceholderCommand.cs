/*
 * Adds a family-category placeholder to a DeviceBucket, either appended or at an index. The
 * placeholder carries the family category, the selected model and an isAuto flag. These three
 * values are exposed read-only for other code to inspect. ExecuteDo forwards them to the bucket,
 * and undo always throws.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewFamilyCategoryPlaceholderCommand : CommandBase
    {
        int index;
        private FamilyCategoryInfo familyCategoryInfo;
        private ModelInfo selectedModelInfo;
        private bool isAuto;

        public ModelInfo SelectedModelInfo { get => selectedModelInfo;}
        /// <summary>
        /// Passed through unchanged to the bucket, which decides what it affects.
        /// </summary>
        public bool IsAuto { get => isAuto;}
        public FamilyCategoryInfo FamilyCategoryInfo { get => familyCategoryInfo;}

        /// <summary>
        /// The parent is typed as DomainObjectBase, but ExecuteDo casts Target to DeviceBucket.
        /// </summary>
        internal AddNewFamilyCategoryPlaceholderCommand(DomainObjectBase parent, FamilyCategoryInfo familyCategoryInfo, ModelInfo selectedModelInfo, bool isAuto)
            : this(parent, -1, familyCategoryInfo, selectedModelInfo, isAuto)
        {
        }

        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        public AddNewFamilyCategoryPlaceholderCommand(DomainObjectBase parent, int index, FamilyCategoryInfo familyCategoryInfo, ModelInfo selectedModelInfo, bool isAuto)
            : base(parent)
        {
            this.index = index;
            this.familyCategoryInfo = familyCategoryInfo;
            this.selectedModelInfo = selectedModelInfo;
            this.isAuto = isAuto;
        }

        protected override void ExecuteDo()
        {
            // The two branches cover every index value, so one overload is always called. -1
            // appends without a position.
            if (index == -1)
            {
                ((DeviceBucket)Target).AddNewChildInternalFamilyCategoryPlaceholder(familyCategoryInfo, selectedModelInfo, isAuto);
                return;
            }
            else if (index != -1)
            {
                ((DeviceBucket)Target).AddNewChildInternalFamilyCategoryPlaceholder(index, familyCategoryInfo, selectedModelInfo, isAuto);
                return;
            }
        }

        protected override void UndoDo()
        {
            // Undo fails with the localised invalid-operation message, naming this command and
            // method.
            throw new Exception(stringManager.GetExceptionString(LDExceptionStringKeys.InvalidOperation, new object[] { "AddNewFamilyCategoryPlaceholderCommand", "UndoDo" }));
        }

        protected override string GetName()
        {
            return "AddNewFamilyCategoryPlaceholderCommand";
        }

        /// <summary>
        /// Only the target is reported, not the category, model or flag.
        /// </summary>
        public override object[] CommandParameters
        {
            get
            {
                return new object[]
                {
                    Target
                };
            }
        }
    }
}

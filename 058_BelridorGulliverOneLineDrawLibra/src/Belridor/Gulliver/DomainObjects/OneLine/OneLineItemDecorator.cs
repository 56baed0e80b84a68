/*
 * Provides the base for decorators that wrap one single-line diagram item, passing identity, type,
 * model number, parent and compose flag through to the wrapped item while adding drawing-time
 * state. Each decorator keeps an ordered list of text placeholders and their replacement values,
 * filled through AddTextReplacement. A small value type carries report description lines, either
 * given directly or looked up in the report culture, and GenerateOneLineDescription joins them
 * into one multi-line string.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public struct OneLineItemDescriptionParameter
    {
        private string value;

        public OneLineItemDescriptionParameter(string description)
        {
            this.value = description;
        }

        /// <summary>
        /// Looks up the localized string for the key in the report culture, with the parameters as
        /// format arguments, so the text is fixed when the struct is built.
        /// </summary>
        public OneLineItemDescriptionParameter(I18NStringKey stringKey, params object[] parameters)
        {
            this.value = BelridorI18NReader.GetReader().GetInstance().GetString(stringKey, Reports.ReportUtilities.ReportCultureInfo, parameters);
        }

        public string Value
        {
            get
            {
                return this.value;
            }
        }
    }

    public abstract class OneLineItemDecorator : OneLineItem, ITextReplacementContextAware
    {
        private IOneLineItem objToDecorate;

        /// <summary>
        /// The base receives SignalCard only as a placeholder type; OneLineItemType below is
        /// overridden to report the wrapped item's own type.
        /// </summary>
        public OneLineItemDecorator(IOneLineItem objToDecorate)
            : base(OneLineItemType.SignalCard)
        {
            this.objToDecorate = objToDecorate;
            this.TextReplacementContext = new List<OneLineTextReplacementPlaceHolder>();
        }

        public override uint ID
        {
            get { return this.objToDecorate.ID; }
        }

        public override OneLineItemType OneLineItemType
        {
            get
            {
                return this.objToDecorate.OneLineItemType;
            }
        }

        public override string ModelNumber
        {
            get
            {
                return this.objToDecorate.ModelNumber;
            }
        }

        public override IOneLineItem Parent
        {
            get
            {
                return this.objToDecorate.Parent;
            }
        }

        public object Tag { get; set; }

        public override bool IsNeedToCompose
        {
            get
            {
                return this.objToDecorate.IsNeedToCompose;
            }
        }

        public IOneLineItem ObjToDecorate
        {
            get
            {
                return this.objToDecorate;
            }
        }

        /// <summary>
        /// Inspects only the wrapped item, not this decorator: returns it if it is a T, otherwise
        /// recurses into it when it is itself a decorator, and returns null when the chain ends
        /// without a match. For A wrapping B wrapping C, asking A for C's type tests B, then C.
        /// </summary>
        public T GetObjectToDecorateOfType<T>() where T : class
        {
            T output = default(T);
            if (typeof(T).IsInstanceOfType(this.objToDecorate))
            {
                return this.objToDecorate as T;
            }
            else if (this.objToDecorate is OneLineItemDecorator)
            {
                return ((OneLineItemDecorator)this.objToDecorate).GetObjectToDecorateOfType<T>();
            }
            return output;
        }

        public IList<OneLineTextReplacementPlaceHolder> TextReplacementContext { get; private set; }

        public void AddTextReplacement(string key, string value)
        {
            AddTextReplacement(key, value, false);
        }

        /// <summary>
        /// Entries are matched by TextPlaceHolder, and a new key is appended with the current list
        /// count as its index. For an existing key nothing changes unless overwrite is true; then
        /// the updated entry is put back at the same index by remove-then-insert, so list order is
        /// kept.
        /// </summary>
        public void AddTextReplacement(string key, string value, bool overwrite)
        {
            var oneLineTextReplacementPlaceHolder = TextReplacementContext.FirstOrDefault(t => t.TextPlaceHolder.Equals(key));
            var index = TextReplacementContext.IndexOf(oneLineTextReplacementPlaceHolder);
            if (!oneLineTextReplacementPlaceHolder.Equals(default(OneLineTextReplacementPlaceHolder)))
            {
                if (overwrite)
                {
                    oneLineTextReplacementPlaceHolder.TextToReplace = value;
                    if (index >= 0)
                    {
                        TextReplacementContext.RemoveAt(index);
                        TextReplacementContext.Insert(index, oneLineTextReplacementPlaceHolder);
                    }
                }
            }
            else
            {
                oneLineTextReplacementPlaceHolder = new OneLineTextReplacementPlaceHolder(TextReplacementContext.Count, key, value);
                TextReplacementContext.Add(oneLineTextReplacementPlaceHolder);
            }
        }

        /// <summary>
        /// Does nothing here; a subclass overrides it to record the pages its device refers to.
        /// </summary>
        public virtual void AddAllDevicePageReferences(IList<OneLineDrawLibrary.Interfaces.IPage> pageCollection, OneLineDrawLibrary.Interfaces.PageSizeType pageSizeType)
        {
        }

        /// <summary>
        /// Every value except the last is written followed by a newline, and empty ones among them
        /// are skipped. The last value is always written, with no newline after it. For values A,
        /// empty, B the result is A, newline, B; no parameters gives an empty string.
        /// </summary>
        public String GenerateOneLineDescription(IEnumerable<OneLineItemDescriptionParameter> parameters)
        {
            StringBuilder formattedDescription = new StringBuilder();
            if (parameters.Any())
            {
                parameters.Take(parameters.Count() - 1).Where(parameter => !String.IsNullOrEmpty(parameter.Value)).ToList().ForEach(parameter => formattedDescription.Append(parameter.Value).Append(Environment.NewLine));

                formattedDescription.Append(parameters.Last().Value);
            }
            return formattedDescription.ToString();
        }
    }
}

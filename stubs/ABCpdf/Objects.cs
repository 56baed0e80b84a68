/*
 * Stand-in for ABCpdf 13 (not served here), continued: the object-level members that 046 calls to
 * attach a file to a PDF (UtilityFunctions.EmbedFileIntoPdf). AddObject adds an indirect object
 * written as PDF source ("<</Type /Filespec>>", "<<>>stream ... endstream"), ObjectSoup gives it back
 * by its object number, Root is the number of the document catalog. SetInfo, GetInfo and GetInfoInt
 * take a path of keys: "/Params/Size:Num" is the entry Size of the dictionary Params (made when
 * missing); a key followed by "*" holds a reference to an indirect object, which is followed (and
 * made when missing); a key followed by "[]" holds an array, to which SetInfo appends. The part after
 * ":" says how a value is written: Name, Num, Text (a string; a date as a PDF date), Ref (the object
 * with that number), Bool; without it a number, a /name or else a string. GetInfo(id, "Compress")
 * compresses the data of a stream object. ObjectSoup lists the indirect objects, each with its ID.
 */
using System.Globalization;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using WebSupergoo.ABCpdf13.Internal;
using WebSupergoo.ABCpdf13.Objects;

namespace WebSupergoo.ABCpdf13
{
    public partial class Doc
    {
        private ObjectSoup objectSoup;

        /// <summary>The object number of the document catalog.</summary>
        public int Root => document.Internals.Catalog.Reference.ObjectNumber;

        public ObjectSoup ObjectSoup => objectSoup ??= new ObjectSoup(this);

        /// <summary>Adds an indirect object written as PDF source; returns its object number.</summary>
        public int AddObject(string atom)
        {
            PdfObject item = new AtomParser(document, atom).ParseObject();
            document.Internals.AddObject(item);
            return item.Reference.ObjectNumber;
        }

        public void SetInfo(int id, string type, int value) => SetPath(id, type, value.ToString(CultureInfo.InvariantCulture));

        public void SetInfo(int id, string type, DateTime value) => SetPath(id, type, PdfDate(value));

        public string GetInfo(int id, string type)
        {
            if (type == "Compress")
            {
                PdfDictionary stream = GetDictionary(id);
                if (stream.Stream != null && !stream.Stream.IsFiltered())
                {
                    stream.Stream.Zip();
                }
                return string.Empty;
            }
            PdfItem item = Find(id, type, out _);
            return item switch
            {
                null => string.Empty,
                PdfString text => text.Value,
                PdfReference reference => $"{reference.ObjectNumber} 0 R",
                PdfObject indirect when indirect.Reference != null => $"{indirect.Reference.ObjectNumber} 0 R",
                _ => item.ToString()
            };
        }

        /// <summary>The number at the path, or the object number it refers to; 0 when there is none.</summary>
        public int GetInfoInt(int id, string type)
        {
            PdfItem item = Find(id, type, out _);
            return item switch
            {
                PdfInteger number => number.Value,
                PdfReference reference => reference.ObjectNumber,
                PdfObject indirect when indirect.Reference != null => indirect.Reference.ObjectNumber,
                _ => 0
            };
        }

        internal IEnumerable<PdfDictionary> Dictionaries() => document.Internals.GetAllObjects().OfType<PdfDictionary>()
            .Where(o => o.Reference != null).OrderBy(o => o.Reference.ObjectNumber);

        internal PdfDictionary GetDictionary(int id)
        {
            return id == 0
                ? document.Info
                : document.Internals.GetAllObjects().OfType<PdfDictionary>().FirstOrDefault(o => o.Reference?.ObjectNumber == id)
                    ?? throw new PDFException($"No object with id {id}.");
        }

        private void SetPath(int id, string type, string value)
        {
            (string path, string kind) = SplitKind(type);
            string[] keys = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            PdfDictionary dictionary = GetDictionary(id);
            for (int i = 0; i < keys.Length - 1; i++)
            {
                dictionary = (PdfDictionary)Follow(dictionary, keys[i], create: true, () => new PdfDictionary(document));
            }

            string last = keys[^1];
            PdfItem newValue = MakeValue(kind, value);
            if (last.EndsWith("[]", StringComparison.Ordinal))
            {
                PdfArray array = (PdfArray)Follow(dictionary, last[..^2], create: true, () => new PdfArray(document));
                array.Elements.Add(newValue);
            }
            else
            {
                dictionary.Elements["/" + last.TrimEnd('*')] = newValue;
            }
        }

        private PdfItem Find(int id, string type, out string kind)
        {
            (string path, kind) = SplitKind(type);
            PdfItem current = GetDictionary(id);
            foreach (string key in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                if (current is not PdfDictionary dictionary)
                {
                    return null;
                }
                current = key.EndsWith('*')
                    ? Follow(dictionary, key, create: false, null)
                    : dictionary.Elements[("/" + key)];
            }
            return current;
        }

        /// <summary>
        /// The dictionary or array under the key (written "Key", "Key*" or "Key*[]"); with "*" it is
        /// an indirect object, reached through its reference. A missing one is made when create is set.
        /// </summary>
        private PdfObject Follow(PdfDictionary dictionary, string key, bool create, Func<PdfObject> make)
        {
            bool indirect = key.EndsWith('*');
            string name = "/" + key.TrimEnd('*');
            PdfItem item = dictionary.Elements[name];
            if (item is PdfReference reference)
            {
                return reference.Value;
            }
            if (item is PdfObject existing)
            {
                return existing;
            }
            if (!create)
            {
                return null;
            }

            PdfObject made = make();
            if (indirect)
            {
                document.Internals.AddObject(made);
                dictionary.Elements.SetReference(name, made);
            }
            else
            {
                dictionary.Elements[name] = made;
            }
            return made;
        }

        private PdfItem MakeValue(string kind, string value)
        {
            switch (kind)
            {
                case "Name":
                    return new PdfName("/" + value.TrimStart('/'));
                case "Num":
                    return AtomParser.Number(value);
                case "Text":
                    return new PdfString(value);
                case "Bool":
                    return new PdfBoolean(bool.Parse(value));
                case "Ref":
                    PdfDictionary target = GetDictionary(int.Parse(value, CultureInfo.InvariantCulture));
                    return target.Reference;
                default:
                    if (value.StartsWith('/'))
                    {
                        return new PdfName(value);
                    }
                    return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _)
                        ? AtomParser.Number(value)
                        : new PdfString(value);
            }
        }

        private static (string Path, string Kind) SplitKind(string type)
        {
            int colon = type.LastIndexOf(':');
            return colon < 0 ? (type, null) : (type[..colon], type[(colon + 1)..]);
        }

        private static string PdfDate(DateTime value)
        {
            DateTime utc = value.ToUniversalTime();
            return "D:" + utc.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "Z";
        }

        /// <summary>Reads one PDF object from its source: dictionaries, arrays, names, numbers, strings and a stream.</summary>
        private sealed class AtomParser
        {
            private readonly PdfDocument document;
            private readonly string text;
            private int position;

            public AtomParser(PdfDocument document, string text)
            {
                this.document = document;
                this.text = text;
            }

            public static PdfItem Number(string value) =>
                int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int whole)
                    ? new PdfInteger(whole)
                    : new PdfReal(double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture));

            public PdfObject ParseObject()
            {
                SkipSpace();
                PdfObject result = Peek("<<") ? ParseDictionary() : Peek("[") ? ParseArray() : throw Error();
                SkipSpace();
                if (result is PdfDictionary dictionary && Peek("stream"))
                {
                    int end = text.IndexOf("endstream", position, StringComparison.Ordinal);
                    if (end < 0)
                    {
                        throw Error();
                    }
                    string data = text[(position + "stream".Length)..end].Trim('\r', '\n');
                    dictionary.CreateStream(System.Text.Encoding.Latin1.GetBytes(data));
                    position = end + "endstream".Length;
                }
                return result;
            }

            private PdfDictionary ParseDictionary()
            {
                position += 2;
                PdfDictionary dictionary = new(document);
                while (true)
                {
                    SkipSpace();
                    if (Peek(">>"))
                    {
                        position += 2;
                        return dictionary;
                    }
                    if (!Peek("/"))
                    {
                        throw Error();
                    }
                    string key = ReadName();
                    dictionary.Elements[key] = ParseValue();
                }
            }

            private PdfArray ParseArray()
            {
                position++;
                PdfArray array = new(document);
                while (true)
                {
                    SkipSpace();
                    if (Peek("]"))
                    {
                        position++;
                        return array;
                    }
                    array.Elements.Add(ParseValue());
                }
            }

            private PdfItem ParseValue()
            {
                SkipSpace();
                if (Peek("<<"))
                {
                    return ParseDictionary();
                }
                if (Peek("["))
                {
                    return ParseArray();
                }
                if (Peek("/"))
                {
                    return new PdfName(ReadName());
                }
                if (Peek("("))
                {
                    int end = text.IndexOf(')', position);
                    if (end < 0)
                    {
                        throw Error();
                    }
                    string value = text[(position + 1)..end];
                    position = end + 1;
                    return new PdfString(value);
                }
                int start = position;
                while (position < text.Length && (char.IsDigit(text[position]) || text[position] is '.' or '-' or '+'))
                {
                    position++;
                }
                return start == position ? throw Error() : Number(text[start..position]);
            }

            private string ReadName()
            {
                int start = position++;
                while (position < text.Length && !char.IsWhiteSpace(text[position]) && "/<>[]()".IndexOf(text[position]) < 0)
                {
                    position++;
                }
                return text[start..position];
            }

            private bool Peek(string token) => string.CompareOrdinal(text, position, token, 0, token.Length) == 0;

            private void SkipSpace()
            {
                while (position < text.Length && char.IsWhiteSpace(text[position]))
                {
                    position++;
                }
            }

            private PDFException Error() => new($"Cannot read the object at {position} of \"{text}\".");
        }
    }
}

namespace WebSupergoo.ABCpdf13.Objects
{
    /// <summary>The indirect objects of a document, by object number.</summary>
    public class ObjectSoup : IEnumerable<IndirectObject>
    {
        private readonly Doc doc;

        internal ObjectSoup(Doc doc)
        {
            this.doc = doc;
        }

        public IndirectObject this[int id]
        {
            get
            {
                PdfDictionary dictionary = doc.GetDictionary(id);
                return dictionary.Stream != null ? new StreamObject(dictionary) : new IndirectObject(dictionary);
            }
        }

        /// <summary>Every indirect object that is a dictionary (streams included), in object-number order.</summary>
        public IEnumerator<IndirectObject> GetEnumerator() => doc.Dictionaries()
            .Select(dictionary => dictionary.Stream != null ? new StreamObject(dictionary) : new IndirectObject(dictionary))
            .GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class IndirectObject : IDisposable
    {
        internal IndirectObject(PdfDictionary dictionary)
        {
            Dictionary = dictionary;
        }

        internal PdfDictionary Dictionary { get; }

        public int ID => Dictionary.Reference.ObjectNumber;

        /// <summary>The object stays in its document; this view of it holds nothing to release.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>An indirect object with data.</summary>
    public class StreamObject : IndirectObject
    {
        internal StreamObject(PdfDictionary dictionary) : base(dictionary)
        {
        }

        public void SetData(byte[] data)
        {
            Dictionary.Stream.Value = data;
        }
    }
}

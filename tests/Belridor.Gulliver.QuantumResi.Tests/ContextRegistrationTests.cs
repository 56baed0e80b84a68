using System.Collections.Immutable;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// The views a product's screens ask the service locator for, against the views its application context
/// registers. ServiceLocator.GetView reads RegisteredViews[view type][view name], filled by the context's RegisterView
/// calls, and throws for a name no call gave. The views are WPF types, which do not load here, so the program's own
/// code is read from the built assembly: which context Bootstrapper.SetApplicationContext makes, which composer the
/// context's container maps each programming screen to, which view each child composer shows (its CreateView) under
/// the name its screen gives it (ViewName), and which names the context and its base register.
/// </summary>
public class ContextRegistrationTests
{
    private static readonly BuiltProgram Program = new(typeof(BACnetIdAssignableObjectType).Assembly.Location);

    // The programming screens whose composers ProgrammingViewComposer registers by their base type (the container
    // maps each to the product's composer) and the products that offer each (ProgramAction's product attributes).
    private static readonly (string Screen, string[]? Products)[] Screens =
    [
        ("DevicePresetBaseViewComposer", null),
        ("TimeClockDetailBaseViewComposer", null),
        ("OccupancyGroupProgrammingBaseViewComposer", null),
        ("DoorProgrammingRightViewComposer", null),
        ("CloudIntegrationDetailsViewComposer", ["QuantumApplicationContext"]),
    ];

    [Fact]
    public void EachProductsContextRegistersEveryViewItsProgrammingScreensAskUnderTheNameTheyAsk()
    {
        string[] contexts = Program.CreatedContexts();
        Assert.Equal(["DesignToolApplicationContext", "HWQSApplicationContext", "MyRoomApplicationContext", "QuantumApplicationContext",
                      "RA3ApplicationContext", "StandaloneQSApplicationContext"], contexts.Order());

        var missing = new List<string>();
        foreach (string context in contexts)
        {
            HashSet<(string View, string Name)> registered = Program.Registrations(context);
            foreach ((string screen, string[]? products) in Screens.Where(s => s.Products == null || s.Products.Contains(context)))
            {
                string composer = Program.MappedComposer(context, screen);
                foreach ((string view, string name) in Program.ViewsAsked(composer))
                {
                    if (!registered.Contains((view, name)))
                        missing.Add($"{context}: {composer} asks {view} as \"{name}\"");
                }
            }
        }
        Assert.Empty(missing);

        // HomeWorks QS and RadioRA 3 show their own button properties view in device programming, the time clock and
        // occupancy (as their contexts register it), Quantum the shared one.
        Assert.Contains(("HWQSButtonPropertiesView", "TimeClockAssignmentTreeAndGridView"), Program.ViewsAsked(Program.MappedComposer("RA3ApplicationContext", "TimeClockDetailBaseViewComposer")));
        Assert.Contains(("ButtonPropertiesView", "DevicePresetAssignmentTreeAndGridViewRegion"), Program.ViewsAsked(Program.MappedComposer("QuantumApplicationContext", "DevicePresetBaseViewComposer")));
        // Refused: a name no context registers is not answered.
        Assert.DoesNotContain(("ButtonPropertiesView", "TimeClockAssignmentTreeAndGridView"), Program.Registrations("HWQSApplicationContext"));
    }

    [Fact]
    public void EveryPopupTheProgrammingScreenRegistersWithItsViewIsRegisteredByTheSharedContext()
    {
        // RegisterViewAsPopUp<TViewModel, TView>(key): PrepareDialog(key) builds the view through GetView(typeof(TView)),
        // which asks the view under its own type name (the presence-detection advanced settings among them).
        string[] popups = Program.PopupViews("ProgrammingViewComposer");
        Assert.Contains("AdvancedPresenceDetectionSettingView", popups);
        HashSet<(string View, string Name)> registered = Program.Registrations("DesignToolApplicationContext");
        Assert.All(popups, view => Assert.Contains((view, view), registered));
    }

    /// <summary>Reads the built program's types and method bodies by metadata alone.</summary>
    private sealed class BuiltProgram
    {
        private static readonly Dictionary<short, OpCode> OpCodesByValue =
            typeof(OpCodes).GetFields().Select(field => (OpCode)field.GetValue(null)!).ToDictionary(code => code.Value);

        private readonly PEReader pe;
        private readonly MetadataReader md;
        private readonly Names names;

        public BuiltProgram(string path)
        {
            pe = new PEReader(File.OpenRead(path));
            md = pe.GetMetadataReader();
            names = new Names(md);
        }

        /// <summary>The contexts Bootstrapper.SetApplicationContext makes, one a product.</summary>
        public string[] CreatedContexts() =>
            Body("Bootstrapper", "SetApplicationContext").Where(i => i.Op == OpCodes.Newobj).Select(i => ((Call)i.Operand!).Type).Distinct().ToArray();

        /// <summary>The (view type, view name) pairs a context's RegisterViews and its bases' give RegisterView.</summary>
        public HashSet<(string View, string Name)> Registrations(string context)
        {
            var registered = new HashSet<(string, string)>();
            foreach (string type in Chain(context))
            {
                string? view = null, name = null;
                foreach ((OpCode op, object? operand) in Body(type, "RegisterViews"))
                {
                    if (op == OpCodes.Ldtoken) { view = (string)operand!; name = null; }
                    else if (op == OpCodes.Ldstr) name = (string)operand!;
                    else if (operand is Call { Name: "RegisterView" } call && view != null)
                    {
                        // RegisterView(type, uiContext) registers the view under its type name.
                        if (call.Parameters == 2) registered.Add((view, view));
                        else if (name != null) registered.Add((view, name));
                        view = name = null;
                    }
                }
            }
            return registered;
        }

        /// <summary>The composer a context's container builds for a screen: the last RegisterType&lt;screen, T&gt; of its chain.</summary>
        public string MappedComposer(string context, string screen)
        {
            string mapped = screen;
            foreach (string type in Chain(context).Reverse())
            {
                foreach ((OpCode _, object? operand) in Body(type, "ConfigureContainer"))
                {
                    if (operand is Call { Name: "RegisterType", TypeArguments.Length: 2 } call && call.TypeArguments[0] == screen)
                        mapped = call.TypeArguments[1];
                }
            }
            return mapped;
        }

        /// <summary>
        /// The views a screen's composer has its children ask: each child composer the constructor takes and names
        /// (child.ViewName = "..."), with the view type the child's CreateView hands GetView.
        /// </summary>
        public List<(string View, string Name)> ViewsAsked(string composer)
        {
            MethodDefinitionHandle constructor = Method(composer, ".ctor");
            ImmutableArray<string> parameters = md.GetMethodDefinition(constructor).DecodeSignature(names, null).ParameterTypes;
            var asked = new List<(string, string)>();
            List<(OpCode Op, object? Operand)> body = Body(constructor).Where(i => i.Op != OpCodes.Nop).ToList();
            for (int index = 2; index < body.Count; index++)
            {
                if (body[index].Operand is Call { Name: "set_ViewName" } && body[index - 1].Op == OpCodes.Ldstr
                    && Argument(body[index - 2]) is int argument and > 0)
                {
                    string? view = Body(parameters[argument - 1], "CreateView").Where(i => i.Op == OpCodes.Ldtoken).Select(i => (string?)i.Operand).FirstOrDefault();
                    if (view != null) asked.Add((view, (string)body[index - 1].Operand!));
                }
            }
            return asked;
        }

        /// <summary>The view types a composer's constructor registers as popups with their view model.</summary>
        public string[] PopupViews(string composer) =>
            Body(composer, ".ctor").Select(i => i.Operand).OfType<Call>()
                .Where(call => call.Name == "RegisterViewAsPopUp" && call.TypeArguments.Length == 2).Select(call => call.TypeArguments[1]).ToArray();

        private static int? Argument((OpCode Op, object? Operand) instruction)
        {
            if (instruction.Op == OpCodes.Ldarg_0) return 0;
            if (instruction.Op == OpCodes.Ldarg_1) return 1;
            if (instruction.Op == OpCodes.Ldarg_2) return 2;
            if (instruction.Op == OpCodes.Ldarg_3) return 3;
            if (instruction.Op == OpCodes.Ldarg_S || instruction.Op == OpCodes.Ldarg) return (int)instruction.Operand!;
            return null;
        }

        private IEnumerable<string> Chain(string type)
        {
            for (TypeDefinitionHandle? handle = Type(type); handle != null;)
            {
                TypeDefinition definition = md.GetTypeDefinition(handle.Value);
                yield return md.GetString(definition.Name);
                handle = definition.BaseType.Kind == HandleKind.TypeDefinition ? (TypeDefinitionHandle)definition.BaseType : null;
            }
        }

        private TypeDefinitionHandle? Type(string name) =>
            md.TypeDefinitions.Where(handle => md.GetString(md.GetTypeDefinition(handle).Name) == name).Cast<TypeDefinitionHandle?>().FirstOrDefault();

        private MethodDefinitionHandle Method(string type, string method) =>
            Type(type) is TypeDefinitionHandle handle
                ? md.GetTypeDefinition(handle).GetMethods().FirstOrDefault(m => md.GetString(md.GetMethodDefinition(m).Name) == method)
                : default;

        private List<(OpCode Op, object? Operand)> Body(string type, string method) => Body(Method(type, method));

        private List<(OpCode Op, object? Operand)> Body(MethodDefinitionHandle method)
        {
            var instructions = new List<(OpCode, object?)>();
            if (method.IsNil || md.GetMethodDefinition(method).RelativeVirtualAddress == 0) return instructions;
            BlobReader il = pe.GetMethodBody(md.GetMethodDefinition(method).RelativeVirtualAddress).GetILReader();
            while (il.RemainingBytes > 0)
            {
                byte first = il.ReadByte();
                OpCode op = OpCodesByValue[first == 0xFE ? unchecked((short)(0xFE00 | il.ReadByte())) : first];
                object? operand = op.OperandType switch
                {
                    OperandType.InlineNone => null,
                    OperandType.ShortInlineBrTarget or OperandType.ShortInlineI => il.ReadSByte(),
                    OperandType.ShortInlineVar => (int)il.ReadByte(),
                    OperandType.InlineVar => (int)il.ReadUInt16(),
                    OperandType.InlineI8 => il.ReadInt64(),
                    OperandType.InlineR => il.ReadDouble(),
                    OperandType.ShortInlineR => il.ReadSingle(),
                    OperandType.InlineSwitch => il.ReadBytes(il.ReadInt32() * 4),
                    OperandType.InlineString => md.GetUserString(MetadataTokens.UserStringHandle(il.ReadInt32() & 0xFFFFFF)),
                    OperandType.InlineTok or OperandType.InlineType => names.Of(MetadataTokens.EntityHandle(il.ReadInt32())),
                    OperandType.InlineMethod => CallOf(MetadataTokens.EntityHandle(il.ReadInt32())),
                    _ => il.ReadInt32(),
                };
                instructions.Add((op, operand));
            }
            return instructions;
        }

        private Call CallOf(EntityHandle handle)
        {
            switch (handle.Kind)
            {
                case HandleKind.MethodSpecification:
                    MethodSpecification specification = md.GetMethodSpecification((MethodSpecificationHandle)handle);
                    return CallOf(specification.Method) with { TypeArguments = specification.DecodeSignature(names, null) };
                case HandleKind.MemberReference:
                    MemberReference reference = md.GetMemberReference((MemberReferenceHandle)handle);
                    return new Call(names.Of(reference.Parent), md.GetString(reference.Name), reference.DecodeMethodSignature(names, null).ParameterTypes.Length, []);
                default:
                    MethodDefinition definition = md.GetMethodDefinition((MethodDefinitionHandle)handle);
                    return new Call(md.GetString(md.GetTypeDefinition(definition.GetDeclaringType()).Name), md.GetString(definition.Name), definition.DecodeSignature(names, null).ParameterTypes.Length, []);
            }
        }
    }

    private sealed record Call(string Type, string Name, int Parameters, ImmutableArray<string> TypeArguments);

    /// <summary>Names each type by its simple name (a generic instance by its definition's).</summary>
    private sealed class Names(MetadataReader md) : ISignatureTypeProvider<string, object?>
    {
        public string Of(EntityHandle handle) => handle.Kind switch
        {
            HandleKind.TypeDefinition => GetTypeFromDefinition(md, (TypeDefinitionHandle)handle, 0),
            HandleKind.TypeReference => GetTypeFromReference(md, (TypeReferenceHandle)handle, 0),
            HandleKind.TypeSpecification => GetTypeFromSpecification(md, null, (TypeSpecificationHandle)handle, 0),
            _ => handle.Kind.ToString(),
        };

        public string GetTypeFromDefinition(MetadataReader reader, TypeDefinitionHandle handle, byte rawTypeKind) => reader.GetString(reader.GetTypeDefinition(handle).Name);
        public string GetTypeFromReference(MetadataReader reader, TypeReferenceHandle handle, byte rawTypeKind) => reader.GetString(reader.GetTypeReference(handle).Name);
        public string GetTypeFromSpecification(MetadataReader reader, object? genericContext, TypeSpecificationHandle handle, byte rawTypeKind) => reader.GetTypeSpecification(handle).DecodeSignature(this, genericContext);
        public string GetGenericInstantiation(string genericType, ImmutableArray<string> typeArguments) => genericType;
        public string GetPrimitiveType(PrimitiveTypeCode typeCode) => typeCode.ToString();
        public string GetSZArrayType(string elementType) => elementType + "[]";
        public string GetArrayType(string elementType, ArrayShape shape) => elementType + "[]";
        public string GetByReferenceType(string elementType) => elementType + "&";
        public string GetPointerType(string elementType) => elementType + "*";
        public string GetPinnedType(string elementType) => elementType;
        public string GetModifiedType(string modifier, string unmodifiedType, bool isRequired) => unmodifiedType;
        public string GetFunctionPointerType(MethodSignature<string> signature) => "method";
        public string GetGenericMethodParameter(object? genericContext, int index) => "!!" + index;
        public string GetGenericTypeParameter(object? genericContext, int index) => "!" + index;
    }
}

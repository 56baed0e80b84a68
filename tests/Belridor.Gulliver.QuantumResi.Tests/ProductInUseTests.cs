/*
 * Checks which application context each product leads to, and at which workflow stage the shell
 * offers the product choice, without running the WPF code involved. Instead, SwitchFollower's
 * constructor reads one method's instructions from the program assembly's file into a list of
 * (offset, opcode, operand, next offset). ContextFor then runs that list on a small value stack,
 * substituting the given product wherever get_ProductType is called, until the first newobj, and
 * returns the constructed type's name. ConstantsComparedWithCallTo returns the integer constant
 * that follows each call to a named method.
 */
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Main;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// The product in use. Which application context Bootstrapper.SetApplicationContext makes for each product
/// the program can run (the contexts build WPF views and do not load here, so the switch is followed in the built
/// program's code), and the workflow stage the shell reads before it offers the product choice.
/// </summary>
[Collection("Cloud")]
public class ProductInUseTests
{
    [Fact]
    public void EachDesignToolProductGetsItsOwnApplicationContextAndNoProductTheSharedOne()
    {
        // typeof(BACnetIdAssignableObjectType) is used only to find the program assembly's file
        // path, which the follower opens and reads.
        var setApplicationContext = new SwitchFollower(typeof(BACnetIdAssignableObjectType).Assembly.Location, "Bootstrapper", "SetApplicationContext");
        // Enum.GetValues returns members sorted by underlying value, so the expected array is in
        // value order, not in any order the products are offered.
        ProductType[] products = Enum.GetValues<ProductType>().Where(product => product.IsDesignToolProduct()).ToArray();
        Assert.Equal([ProductType.RadioRA2, ProductType.QuantumResi, ProductType.StandaloneQS, ProductType.Quantum, ProductType.MyRoom], products);

        // Named as the feature-flag server names them: "RadioRA3" is RadioRA2, "Homeworks" is QuantumResi, "Athena" is Quantum.
        var expected = new Dictionary<string, string>
        {
            ["RadioRA3"] = "RA3ApplicationContext",
            ["Homeworks"] = "HWQSApplicationContext",
            ["Belridor Designer+"] = "StandaloneQSApplicationContext",
            ["Athena"] = "QuantumApplicationContext",
            ["MyRoom"] = "MyRoomApplicationContext",
        };
        // A design tool product whose feature-flag name is missing from the dictionary throws
        // KeyNotFoundException, so a newly added product fails the test until it is listed.
        Assert.All(products, product => Assert.Equal(expected[product.GetNameDefinedOnFeatureFlagServer()], setApplicationContext.ContextFor(product)));

        // No product, and a product the program cannot run, fall back to the shared context.
        Assert.Equal("DesignToolApplicationContext", setApplicationContext.ContextFor(ProductType.Unknown));
        // TakeOffTool is not a design tool product, so it checks that the switch's default branch
        // is reached by a real product as well as by Unknown.
        Assert.Equal("DesignToolApplicationContext", setApplicationContext.ContextFor(ProductType.TakeOffTool));
    }

    [Fact]
    public void AUserWhoseProductsAreAllTakeOffProductsIsAtTheStageTheShellOffersTheProductChoiceAt()
    {
        // GetWorkFlowStage's first branch: every available product a take-off product (here the signed-out user's,
        // none), whatever workflow is chosen.
        var controller = new WorkFlowController();
        // A fresh controller, read before any product list has been given to it.
        Assert.Equal(WorkFlowStageType.ProjectOptions, controller.GetWorkFlowStage());
        var systemOnly = new List<ProductType> { ProductType.QuantumResi };
        // Selecting the System workflow through a product list must not move the stage away from
        // ProjectOptions.
        controller.UpdateAvailableProductTypes(ref systemOnly);
        Assert.Equal(WorkFlowType.System, controller.SelectedWorkFlowType);
        Assert.Equal(WorkFlowStageType.ProjectOptions, controller.GetWorkFlowStage());

        // ShellViewModel.ShowProductSelectionScreen compares GetWorkFlowStage with that stage.
        var shell = new SwitchFollower(typeof(BACnetIdAssignableObjectType).Assembly.Location, "ShellViewModel", "get_ShowProductSelectionScreen");
        // One array entry per call in the getter, so this expects exactly one call to
        // GetWorkFlowStage, and expects it to be compared with ProjectOptions.
        Assert.Equal([(int)WorkFlowStageType.ProjectOptions], shell.ConstantsComparedWithCallTo("GetWorkFlowStage"));
    }

    /// <summary>Follows one method of the built program by metadata alone, as a switch on the product in use takes it.</summary>
    internal sealed class SwitchFollower
    {
        private static readonly Dictionary<short, OpCode> OpCodesByValue =
            typeof(OpCodes).GetFields().Select(field => (OpCode)field.GetValue(null)!).ToDictionary(code => code.Value);

        private readonly MetadataReader md;
        /// <summary>
        /// Decoded instructions in order. Next is the offset of the following instruction, and
        /// branch and switch targets are relative to it.
        /// </summary>
        private readonly List<(int Offset, OpCode Op, object? Operand, int Next)> body = [];

        /// <summary>
        /// Matches the type by simple name only. First throws InvalidOperationException if no type
        /// of that name has the method.
        /// </summary>
        public SwitchFollower(string path, string type, string method)
        {
            var pe = new PEReader(File.OpenRead(path));
            md = pe.GetMetadataReader();
            MethodDefinition definition = md.TypeDefinitions.Select(md.GetTypeDefinition).Where(t => md.GetString(t.Name) == type)
                .SelectMany(t => t.GetMethods()).Select(md.GetMethodDefinition).First(m => md.GetString(m.Name) == method);
            // The body is located through the method's relative virtual address.
            BlobReader il = pe.GetMethodBody(definition.RelativeVirtualAddress).GetILReader();
            while (il.RemainingBytes > 0)
            {
                int offset = il.Offset;
                byte first = il.ReadByte();
                // A 0xFE byte prefixes a two-byte opcode. For example, bytes FE 01 are looked up
                // as unchecked((short)0xFE01).
                OpCode op = OpCodesByValue[first == 0xFE ? unchecked((short)(0xFE00 | il.ReadByte())) : first];
                // Reads each operand at its encoded width. Short branch targets and short integers
                // are one signed byte, InlineVar is two bytes, and a switch is a count followed by
                // that many 4-byte offsets. Method, field, type and token operands become
                // EntityHandles. The default reads 4 bytes, which covers the remaining operand
                // kinds, such as InlineI, InlineBrTarget and InlineString.
                object? operand = op.OperandType switch
                {
                    OperandType.InlineNone => null,
                    OperandType.ShortInlineBrTarget or OperandType.ShortInlineI => (int)il.ReadSByte(),
                    OperandType.ShortInlineVar => (int)il.ReadByte(),
                    OperandType.InlineVar => (int)il.ReadUInt16(),
                    OperandType.InlineI8 => il.ReadInt64(),
                    OperandType.InlineR => il.ReadDouble(),
                    OperandType.ShortInlineR => il.ReadSingle(),
                    OperandType.InlineSwitch => Enumerable.Range(0, il.ReadInt32()).Select(_ => il.ReadInt32()).ToArray(),
                    OperandType.InlineMethod or OperandType.InlineTok or OperandType.InlineType or OperandType.InlineField => MetadataTokens.EntityHandle(il.ReadInt32()),
                    _ => il.ReadInt32(),
                };
                // il.Offset now stands past the operand, so it is the next instruction's offset.
                body.Add((offset, op, operand, il.Offset));
            }
        }

        /// <summary>The type of the first object the method makes when the product in use is the one given.</summary>
        public string ContextFor(ProductType product)
        {
            // Every value is held as a long. Object references are pushed as 0, since only
            // integers and comparisons matter here.
            var stack = new Stack<long>();
            var locals = new Dictionary<int, long>();
            // A position in body, not a byte offset.
            int index = 0;
            // Leaves only by returning at a newobj. Any unmodelled instruction or call throws
            // NotSupportedException.
            while (true)
            {
                (int offset, OpCode op, object? operand, int next) = body[index];
                int? jump = null;
                string name = op.Name!;
                // Name gives the declaring type's name for a constructor defined in this assembly.
                if (op == OpCodes.Newobj) return Name((EntityHandle)operand!);
                if (op == OpCodes.Call || op == OpCodes.Callvirt)
                {
                    string called = Name((EntityHandle)operand!);
                    // get_ProductType replaces its receiver (the 0 pushed by get_Instance) with
                    // the product under test. get_Container pops its receiver and pushes 0.
                    if (called == "get_ProductType") { stack.Pop(); stack.Push((long)product); }
                    else if (called == "get_Container") { stack.Pop(); stack.Push(0); }
                    else if (called == "get_Instance") stack.Push(0);
                    else throw new NotSupportedException(called);
                }
                else if (name.StartsWith("ldarg")) stack.Push(0);
                else if (name.StartsWith("ldc.i4")) stack.Push(operand is int value ? value : name == "ldc.i4.m1" ? -1 : name[^1] - '0');
                else if (name.StartsWith("stloc")) locals[operand is int local ? local : name[^1] - '0'] = stack.Pop();
                else if (name.StartsWith("ldloc")) stack.Push(locals[operand is int local ? local : name[^1] - '0']);
                else if (op == OpCodes.Sub) { long right = stack.Pop(); stack.Push(stack.Pop() - right); }
                else if (op == OpCodes.Switch)
                {
                    int[] targets = (int[])operand!;
                    // A value outside the table takes no jump and falls through to the next
                    // instruction, as a switch's default does. For example, with 5 targets, 7
                    // continues at index + 1.
                    long value = stack.Pop();
                    if (value >= 0 && value < targets.Length) jump = next + targets[(int)value];
                }
                else if (op.FlowControl == FlowControl.Branch) jump = next + (int)operand!;
                else if (op.FlowControl == FlowControl.Cond_Branch)
                {
                    // Popped first because it was pushed last. For brtrue and brfalse it is the
                    // only operand.
                    long right = stack.Pop();
                    // The prefix before the first dot picks the test, so "bne.un.s" is handled as
                    // "bne", and signed and unsigned forms compare alike.
                    bool taken = name.Split('.')[0] switch
                    {
                        "brtrue" => right != 0,
                        "brfalse" => right == 0,
                        "beq" => stack.Pop() == right,
                        "bne" => stack.Pop() != right,
                        "bgt" => stack.Pop() > right,
                        "bge" => stack.Pop() >= right,
                        "blt" => stack.Pop() < right,
                        "ble" => stack.Pop() <= right,
                        _ => throw new NotSupportedException(name),
                    };
                    if (taken) jump = next + (int)operand!;
                }
                else if (op != OpCodes.Nop) throw new NotSupportedException(name);
                // The target offset is found by searching for it. An offset that starts no
                // instruction gives -1, and the next read of body throws.
                index = jump is int target ? body.FindIndex(i => i.Offset == target) : index + 1;
            }
        }

        /// <summary>The integer constants pushed right after each call to the named method (what its result is compared with).</summary>
        public int[] ConstantsComparedWithCallTo(string method) =>
            body.Select((instruction, index) => (instruction, index))
                .Where(pair => pair.instruction.Operand is EntityHandle handle && pair.instruction.Op.OperandType == OperandType.InlineMethod && Name(handle) == method)
                .Select(pair => body[pair.index + 1]).Select(i => i.Operand is int value ? value : i.Op.Name![^1] - '0').ToArray();

        /// <summary>
        /// A MemberReference yields only the member's name (".ctor" for a constructor), so
        /// ContextFor reports a type name only for constructors defined in this assembly. Any other
        /// handle kind yields the kind's name.
        /// </summary>
        private string Name(EntityHandle handle) => handle.Kind switch
        {
            HandleKind.MemberReference => md.GetString(md.GetMemberReference((MemberReferenceHandle)handle).Name),
            HandleKind.MethodDefinition when md.GetString(md.GetMethodDefinition((MethodDefinitionHandle)handle).Name) == ".ctor"
                => md.GetString(md.GetTypeDefinition(md.GetMethodDefinition((MethodDefinitionHandle)handle).GetDeclaringType()).Name),
            HandleKind.MethodDefinition => md.GetString(md.GetMethodDefinition((MethodDefinitionHandle)handle).Name),
            _ => handle.Kind.ToString(),
        };
    }
}

using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using Belridor.Gulliver.DomainObjects;
using Xunit;

namespace Belridor.Gulliver.ModelViews.Tests
{
    /// <summary>
    /// Activating a smart lamp writes a serial-number state to its SmartLamp; the model view's SerialNumberState
    /// case then reads the lamp's IsActivated to set DeviceStatus and add one to (or take one from) its link's activated
    /// count. The model view is a WPF type, so the state ActivateDevice writes is read from its built code and given to a
    /// real lamp.
    /// </summary>
    [Collection("Settings")]
    public class LampActivationTests : IClassFixture<ConfiguredFolder>
    {
        public LampActivationTests(ConfiguredFolder configured) { }

        [Fact]
        public void ALampActivatedOnALinkCountsAsActivated()
        {
            var lamp = (SmartLamp)Activator.CreateInstance(typeof(SmartLamp), nonPublic: true)!;
            // The transfer flag reaches the project's status flags in SQL Server; the change itself does not.
            typeof(SmartLamp).GetProperty("SuppressEvent", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(lamp, true);

            lamp.SerialNumberState = (SerialNumberState)ConstantWrittenBy("SmartLampModelView", "ActivateDevice", "set_SerialNumberState");

            Assert.True(lamp.IsActivated);
        }

        /// <summary>The small integer pushed right before the call to the named setter in the method's IL, read from the built file.</summary>
        private static int ConstantWrittenBy(string type, string method, string setter)
        {
            using var pe = new PEReader(File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Belridor.Gulliver.ModelViews.dll")));
            MetadataReader md = pe.GetMetadataReader();
            MethodDefinition definition = md.TypeDefinitions.Select(md.GetTypeDefinition).Where(t => md.GetString(t.Name) == type)
                .SelectMany(t => t.GetMethods()).Select(md.GetMethodDefinition).First(m => md.GetString(m.Name) == method);
            byte[] il = pe.GetMethodBody(definition.RelativeVirtualAddress).GetILBytes()!;
            for (int i = 2; i + 4 < il.Length; i++)
            {
                if (il[i] != 0x28 && il[i] != 0x6F) continue;   // call, callvirt
                int token = BitConverter.ToInt32(il, i + 1), row = token & 0xFFFFFF;   // a method of this file: table 0x06
                if (token >> 24 != 0x06 || row == 0 || row > md.MethodDefinitions.Count
                    || md.GetString(md.GetMethodDefinition(MetadataTokens.MethodDefinitionHandle(row)).Name) != setter) continue;
                return il[i - 2] == 0x1F ? (sbyte)il[i - 1] : il[i - 1] - 0x16;   // ldc.i4.s n, ldc.i4.0 to ldc.i4.8
            }
            throw new InvalidOperationException(setter + " is not called");
        }
    }
}

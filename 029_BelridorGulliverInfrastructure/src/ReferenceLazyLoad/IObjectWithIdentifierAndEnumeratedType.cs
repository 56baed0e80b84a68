namespace Belridor.Gulliver.Infrastructure.ReferenceLazyLoad
{
    public interface IObjectWithIdentifierAndEnumeratedType<I, E> where I : struct where E : struct
    {
        I Id { get; }
        E ObjectType { get; }
    }
}

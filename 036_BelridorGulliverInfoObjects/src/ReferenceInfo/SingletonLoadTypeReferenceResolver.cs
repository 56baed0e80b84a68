/*
 * Each resolver creates one LoadTypeReference when it is constructed and returns that same object
 * on every call, so callers that share a resolver share one reference.
 */
#region Using Statements



#endregion


namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /** @brief Singleton resolving type. */
    public class SingletonLoadTypeReferenceResolver : ILoadTypeReferenceResolver
    {
        /** @brief Loadtype reference. */
        private readonly ILoadTypeReference loadTypeReference = new LoadTypeReference();
        /**
        *  \fn public ILoadTypeReference ResolveLoadTypeReference();
        * @brief \n Resolving load type reference.
        * @returns LoadType Reference.
        */
        public ILoadTypeReference ResolveLoadTypeReference()
        {
            return loadTypeReference;
        }
    }
}

using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.APSE
{
    /// <summary>
    /// Visited with each object of a device by VALRIBEXObjectFinder.FindNodeObjects.
    /// </summary>
    public interface APSEObjectVisitor
    {
        void Visit(Object obj);
    }

    /// <summary>
    /// Visited with each state variable of an object by
    /// VALRIBEXObjectFinder.FindObjectStateVariables.
    /// </summary>
    public interface APSEStateVariableVisitor
    {
        void Visit(StateVariable sv);
    }
}

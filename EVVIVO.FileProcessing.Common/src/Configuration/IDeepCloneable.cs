namespace EVVIVO.FileProcessing.Common.Configuration
{
    /// <summary>
    /// Allows classes to generate deep copies of themselves.
    /// </summary>
    /// <typeparam name="T">Class that inherits from IDeepCloneable.</typeparam>
    public interface IDeepCloneable<T> where T : new()
    {
        /// <summary>
        /// Returns a deep copy of the object.
        /// </summary>
        /// <returns>Deep copy of the object.</returns>
        T DeepCopy();
    }
}

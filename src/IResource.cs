namespace resource_handler
{
    /// <summary>
    /// Contract for looking up UI resources by entry name. Every method takes the same entry id.
    /// The size and spacing getters return the stored text, not numbers, so callers must parse
    /// them. In this implementation the string getters return an empty string when the entry is
    /// missing, while GetObject throws. GetObject returns either a Bitmap or an ImageListStreamer,
    /// depending on the entry's type column.
    /// </summary>
    public interface IResource
    {
        /// <summary>
        /// The GetObject value.
        /// </summary>
        /// <param name="fieldId">fieldId</param>
        /// <returns></returns>
        object GetObject(string fieldId);

        /// <summary>
        /// The GetString value.
        /// </summary>
        /// <param name="fieldId">fieldId</param>
        /// <returns></returns>
        string GetString(string fieldId);

        /// <summary>
        /// The GetControlWidth value.
        /// </summary>
        /// <param name="fieldId">fieldId</param>
        /// <returns></returns>
        string GetControlWidth(string fieldId);

        /// <summary>
        /// The GetControlHeight value.
        /// </summary>
        /// <param name="fieldId">fieldId</param>
        /// <returns></returns>
        string GetControlHeight(string fieldId);

        /// <summary>
        /// The GetLabelWidth value.
        /// </summary>
        /// <param name="fieldId">fieldId</param>
        /// <returns></returns>
        string GetLabelWidth(string fieldId);

        /// <summary>
        /// The GetLabelHeight value.
        /// </summary>
        /// <param name="fieldId">fieldId</param>
        /// <returns></returns>
        string GetLabelHeight(string fieldId);

        /// <summary>
        /// The GetSpacer value.
        /// </summary>
        /// <param name="fieldId">fieldId</param>
        /// <returns></returns>
        string GetSpacer(string fieldId);

        /// <summary>
        /// The GetToolTip value.
        /// </summary>
        /// <param name="fieldId">fieldId</param>
        /// <returns></returns>
        string GetToolTip(string fieldId);
    }
}

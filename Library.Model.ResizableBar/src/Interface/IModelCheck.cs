namespace Library.Model.ResizableBar.Interface
{
    /// <summary>
    /// Results of checking a model for Resizable BAR.
    /// </summary>
    public interface IModelCheck
    {
        bool IsModelSupport { get; }

        bool IsReady { get; }
    }
}

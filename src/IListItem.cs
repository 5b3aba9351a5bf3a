/// <summary>
/// Implementers take their data as an untyped object and have a void IsActive method.
/// </summary>
public interface IListItem
{
    void SetData(object dataObject);
    void IsActive();
}

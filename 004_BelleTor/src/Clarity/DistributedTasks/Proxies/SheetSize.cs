/*
 * Immutable sheet size made of a name, width, height and unit, copied either from a PaperSizeData
 * or from explicit values.
 */
using Clarity.DistributedTasks.TaskService;

namespace Clarity.DistributedTasks.Proxies;

internal class SheetSize
{
    #region Private Member Variables
    private string _name;
    private string _unit;
    private double _width;
    private double _height;
    #endregion
    #region Constructors
    /// <summary>
    /// Copies the four values once, so later changes to the PaperSizeData do not show up here.
    /// </summary>
    internal SheetSize(PaperSizeData ps)
    {
        this._name = ps.Name;
        this._unit = ps.Unit;
        this._width = ps.Width;
        this._height = ps.Height;
    }

    /// <summary>
    /// Arguments come in the order name, width, height, unit, and they are stored as given, with no
    /// conversion or checks.
    /// </summary>
    internal SheetSize(string name, double width, double height, string unit)
    {
        this._name = name;
        this._unit = unit;
        this._width = width;
        this._height = height;
    }
    #endregion
    #region Public Properties
    public string Name => _name;
    public double Width => _width;
    public double Height => _height;
    public string Unit => _unit;
    #endregion
}

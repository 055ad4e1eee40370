namespace WelbeVel.Garage
{
    /// <summary>
    /// An item of a showroom browser (ItemSelect) that is told when it is selected and deselected.
    /// </summary>
    public interface IGarageItem
    {
        void OnSelect(bool select, int index);
        void OnDeselect();
    }
}

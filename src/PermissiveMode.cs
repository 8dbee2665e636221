namespace RenreTor
{
    /// <summary>
    /// Enumeration of permissive modes
    /// </summary>
    public enum PermissiveMode { SingleBand, MultiBand, Reservice };
   
}

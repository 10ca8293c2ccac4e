namespace Perception.Sheets
{
    /// <summary>
    /// How sheets of a type come into being (ISheetInformationProvider.ManuallyCreatable).
    /// </summary>
    public enum ManuallyCreateType
    {
        /// <summary>Not a sheet type that can be created.</summary>
        None = 0,

        /// <summary>The type has no information provider.</summary>
        NotRequested = 1,

        /// <summary>One sheet, created by the program at start unless its startup behaviour says
        /// otherwise.</summary>
        NormalCreation = 2,

        /// <summary>One sheet, created at start only when its startup behaviour asks for it.</summary>
        AnyMethod = 3,

        /// <summary>Created by the user from the menus, as many as wanted: renamed, duplicated and
        /// deleted by the user.</summary>
        Multiple = 4,

        /// <summary>Created by the user, at most one at a time.</summary>
        OneSheetMaximum = 5,

        /// <summary>Not managed by the sheet manager.</summary>
        cmSheetIncompatible = 6,
    }
}

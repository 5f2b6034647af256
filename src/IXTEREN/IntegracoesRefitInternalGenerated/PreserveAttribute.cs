namespace IXTEREN.IntegracoesRefitInternalGenerated
{
    /// <summary>
    /// Marker only: the class has no logic, so any effect comes from tooling that looks for it. It
    /// may go on almost any kind of member.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.AttributeUsage(
        global::System.AttributeTargets.Class
            | global::System.AttributeTargets.Struct
            | global::System.AttributeTargets.Enum
            | global::System.AttributeTargets.Constructor
            | global::System.AttributeTargets.Method
            | global::System.AttributeTargets.Property
            | global::System.AttributeTargets.Field
            | global::System.AttributeTargets.Event
            | global::System.AttributeTargets.Interface
            | global::System.AttributeTargets.Delegate
    )]
    internal sealed class PreserveAttribute : global::System.Attribute
    {
        /// <summary>
        /// Plain fields with no behaviour here; they only matter to what reads the attribute.
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
    }
}

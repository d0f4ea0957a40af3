namespace Game.Shared;

/// <summary>A TYPE 3 class — a specialisation under a <see cref="SecondClassDef"/>, tied to
/// one <see cref="Discipline"/>. The rows are built by <see cref="ThirdClassCatalog"/>.</summary>
public record ThirdClassDef(
    /// <summary>Row id. Uniqueness is all that matters: nothing is hashed and no value here
    /// has a second meaning.</summary>
    int Id,
    /// <summary>Display name of the class.</summary>
    string Name,
    /// <summary>Redundant with the parent at runtime — carried so a row reads on its own.</summary>
    Race Race,
    /// <summary>The <see cref="SecondClassDef"/> this descends from. A plain value, not a
    /// navigation property.</summary>
    int ParentSecondClassId,
    /// <summary>The discipline this class specialises in.</summary>
    Discipline Discipline);

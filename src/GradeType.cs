/// <summary>
/// The pickers of ScrollGradePicker: _grade picks the stage, the stages are 1 to 3, and the grades
/// run from 1 (primary 1) to 12 (high 3).
/// </summary>
public enum GradeType
{
    _grade = 0,

    _primary = 1,
    _middle = 2,
    _high = 3,

    _primary_1 = 1,
    _primary_2 = 2,
    _primary_3 = 3,
    _primary_4 = 4,
    _primary_5 = 5,
    _primary_6 = 6,
    _middle_1 = 7,
    _middle_2 = 8,
    _middle_3 = 9,
    _high_1 = 10,
    _high_2 = 11,
    _high_3 = 12,
}

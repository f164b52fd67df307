using UnityEngine;

/// <summary>A fuzzy rule: three membership curves (high, medium, low) of an input percent, turned into one crisp output
/// by the weighted average of their targets.</summary>
public class FuzzyLogicComputer : MonoBehaviour
{
    public AnimationCurve hight = new AnimationCurve();
    public AnimationCurve medium = new AnimationCurve();
    public AnimationCurve low = new AnimationCurve();

    public float target_low;
    public float target_medium;
    public float target_hight;

    protected float hightValue;
    protected float mediumValue;
    protected float lowlValue;

    public virtual float EvaluateStatements(float inputValuePercent)
    {
        hightValue = hight.Evaluate(inputValuePercent);
        mediumValue = medium.Evaluate(inputValuePercent);
        lowlValue = low.Evaluate(inputValuePercent);
        float output_value = (hightValue * target_hight + mediumValue * target_medium + lowlValue * target_low) / (hightValue + lowlValue + mediumValue);
        return output_value / target_hight;
    }
}

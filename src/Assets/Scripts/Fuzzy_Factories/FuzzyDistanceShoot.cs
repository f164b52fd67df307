/*
 * Maps an input percentage to a weighted-average score, then divides it by target_hight.
 */
using UnityEngine;

public class FuzzyDistanceShoot : FuzzyLogicComputer
{
    public override float EvaluateStatements(float inputValuePercent)
    {
        hightValue = hight.Evaluate(inputValuePercent);
        mediumValue = medium.Evaluate(inputValuePercent);
        lowlValue = low.Evaluate(inputValuePercent);
        float output_value = -1;
        // Example: high 1, others 0, target_low 20, target_hight 100 gives 20, returned as 0.2.
        output_value = (hightValue * target_low + mediumValue * target_medium + lowlValue * target_hight) / (hightValue + lowlValue + mediumValue);
        return output_value / target_hight;
    }
}

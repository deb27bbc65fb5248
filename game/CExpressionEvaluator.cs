using System;
using System.Reflection;
using NCalc;

/// <summary>
/// The game's expression evaluator (CHonorGlobals.m_eval): works out a formula from the static data,
/// such as the leaderboard's scoring formulas, handed on to NCalc. A name in the formula is a
/// variable: the public field or property of that name on the object given, or, when none is
/// given, on the evaluator's own source (the live event manager's scoring stats).
/// </summary>
public class CExpressionEvaluator
{
	private object m_variables;

	public CExpressionEvaluator(object variables)
	{
		m_variables = variables;
	}

	public double Execute(string formula, object variables)
	{
		object source = variables ?? m_variables;
		Expression expression = new Expression(formula);
		expression.EvaluateParameter += (name, args) =>
		{
			FieldInfo field = source.GetType().GetField(name);
			PropertyInfo property = source.GetType().GetProperty(name);
			if (field != null)
				args.Result = field.GetValue(source);
			else if (property != null)
				args.Result = property.GetValue(source, null);
		};
		return Convert.ToDouble(expression.Evaluate());
	}
}

/*
 * Builds this assembly's start-up step list from two fixed steps plus one step for each class
 * marked with InitStepAttribute. For a marked class, the step holds its static Init method and
 * invokes it only when the step runs. The marked classes are enumerated lazily, so discovery
 * happens when AddRange walks the sequence.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Quest.Toad.Loading;

namespace Quest.Toad.Teradata {
    sealed class TeradataInit : IAssemblyInit {
        public InitSteps GetInitializationSteps {
            get {
                InitSteps steps = new InitSteps(new IInitStep[] {
                    new InitStep(InitPriority.Three, TeradataExceptionWrapper.Init),
                    new InitStep(InitPriority.Two, TeradataConnection.Init) });
                steps.AddRange(GetClassesMarkedWithInitAttribute());
                return steps;
            }
        }

        private IEnumerable<IInitStep> GetClassesMarkedWithInitAttribute() {
            foreach (Type type in GetType().Assembly.GetTypes()) {
                if (!type.IsClass) continue;

                object[] attr = type.GetCustomAttributes(typeof(InitStepAttribute), false);
                if (attr == null || attr.Length == 0) continue;

                InitStepAttribute attribute = (InitStepAttribute)attr[0];
                // Both public and non-public static Init methods match; a marked class without one
                // makes the enumeration throw.
                MethodInfo method = type.GetMethod(attribute.MethodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (method == null) throw new ApplicationException("Unable to initialize type " + type.FullName);

                // method is declared inside the loop body, so each lambda captures its own class's
                // Init.
                yield return new InitStep(attribute.InitPriority, () => method.Invoke(null, null));
            }
        }
    }
}

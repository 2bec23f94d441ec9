/*
 * Marks a class whose static Init method TeradataInit finds by reflection and schedules at the
 * given priority.
 */
using System;
using Quest.Toad.Loading;

namespace Quest.Toad.Teradata {
    [AttributeUsage(AttributeTargets.Class)]
    class InitStepAttribute : Attribute {
        public InitPriority InitPriority { get; private set; }

        public string MethodName => "Init";

        public InitStepAttribute(InitPriority initPriority) { InitPriority = initPriority; }
    }
}

using System;
using System.Runtime.Serialization;

namespace IO.Swagger.Model
{
    /// <summary>
    /// PerformanceProblems event
    /// </summary>
    [DataContract(Name = "PerformanceProblems")]
    public class PerformanceProblems : ClientEvent
    {
        /// <summary>
        /// Gets or Sets Environment
        /// </summary>
        [DataMember(Name = "environment", EmitDefaultValue = false)]
        public string Environment { get; set; }
        /// <summary>
        /// Gets or Sets EnvironmentData
        /// </summary>
        [DataMember(Name = "environmentData", EmitDefaultValue = false)]
        public string EnvironmentData { get; set; }
        /// <summary>
        /// Gets or Sets TotalProblemsDuration
        /// </summary>
        [DataMember(Name = "totalProblemsDuration", EmitDefaultValue = false)]
        public float TotalProblemsDuration { get; set; }
        /// <summary>
        /// Gets or Sets TotalDuration
        /// </summary>
        [DataMember(Name = "totalDuration", EmitDefaultValue = false)]
        public float TotalDuration { get; set; }
        /// <summary>
        /// Gets or Sets LowProblemsDuration
        /// </summary>
        [DataMember(Name = "lowProblemsDuration", EmitDefaultValue = false)]
        public float LowProblemsDuration { get; set; }
        /// <summary>
        /// Gets or Sets LowDuration
        /// </summary>
        [DataMember(Name = "lowDuration", EmitDefaultValue = false)]
        public float LowDuration { get; set; }
        /// <summary>
        /// Gets or Sets MidProblemsDuration
        /// </summary>
        [DataMember(Name = "midProblemsDuration", EmitDefaultValue = false)]
        public float MidProblemsDuration { get; set; }
        /// <summary>
        /// Gets or Sets MidDuration
        /// </summary>
        [DataMember(Name = "midDuration", EmitDefaultValue = false)]
        public float MidDuration { get; set; }
        /// <summary>
        /// Gets or Sets HighProblemsDuration
        /// </summary>
        [DataMember(Name = "highProblemsDuration", EmitDefaultValue = false)]
        public float HighProblemsDuration { get; set; }
        /// <summary>
        /// Gets or Sets HighDuration
        /// </summary>
        [DataMember(Name = "highDuration", EmitDefaultValue = false)]
        public float HighDuration { get; set; }
        /// <summary>
        /// Gets or Sets InitialQuality
        /// </summary>
        [DataMember(Name = "initialQuality", EmitDefaultValue = false)]
        public string InitialQuality { get; set; }
        /// <summary>
        /// Gets or Sets InitialQualityDescription
        /// </summary>
        [DataMember(Name = "initialQualityDescription", EmitDefaultValue = false)]
        public string InitialQualityDescription { get; set; }
        /// <summary>
        /// Gets or Sets MinFPS
        /// </summary>
        [DataMember(Name = "minFPS", EmitDefaultValue = false)]
        public float MinFPS { get; set; }
        /// <summary>
        /// Gets or Sets MaxFPS
        /// </summary>
        [DataMember(Name = "maxFPS", EmitDefaultValue = false)]
        public float MaxFPS { get; set; }
        /// <summary>
        /// Gets or Sets AvgFPS
        /// </summary>
        [DataMember(Name = "avgFPS", EmitDefaultValue = false)]
        public float AvgFPS { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="PerformanceProblems" /> class.
        /// </summary>
        public PerformanceProblems()
        {
        }}
}

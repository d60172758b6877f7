/*
 * Mutable per-contender state: identity, name, statistics, position and motivation flags. The
 * implicit conversion copies only the three motivation fields into a new
 * ContenderMotivationStrength, so code expecting that type can be handed this object directly. The
 * parameterless constructor leaves every property at its default value.
 */
using Saveable;

namespace TeamsAndContenders.Single
{
    public class ContenderStateData
    {

        public int Id { get; set; }
        
        public string Name { get; set; }

        public StatisticsData Stats { get; set; }

        public ContenderPositionName PositionName { get; set; }

        public bool IsMotivated { get; set; }

        public int PointsSumMotivatedIsCanceled { get; set; }

        public bool DontResetAfterSetChanged { get; set; }

        public ContenderStateData()
        {
        }

        public ContenderStateData(int id, string name, ContenderPositionName position)
        {
            Id = id;
            Name = name;
            PositionName = position;
        }

        /// <summary>
        /// The argument's fields are read without a null check.
        /// </summary>
        public static implicit operator ContenderMotivationStrength(ContenderStateData data)
        {
            return new ContenderMotivationStrength
            {
                DontResetAfterSetChange = data.DontResetAfterSetChanged,
                IsMotivated = data.IsMotivated,
                PointsSumMotivatedIsCanceled = data.PointsSumMotivatedIsCanceled
            };
        }
    }
}

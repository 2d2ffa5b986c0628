/*
 * Pairs an option-type code with its Validation rules, like ResponseItem without options.
 */
namespace CalveLix.Shared.Models
{
    public class ValidationList
    {
        public int OptionType { get; set; }

        public Validation Validation { get; set; }
    }
}

/*
 * Pairs an int reservation number with a result string.
 */
namespace Seven.Integrations.Selraro.Objects
{
   public class Resultado
    {
        public int nro_reserva { get; set; }
        public string resultado { get; set; }
    }
}

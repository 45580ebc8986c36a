/*
 * Turns an entropy provider into a BouncyCastle deterministic random bit generator.
 */
namespace Serialization;

internal interface IPayloadConverter
{
	Org.BouncyCastle.Crypto.Prng.Drbg.ISP80090Drbg Convert(Security.Drbg.IEntropyProvider provider);
}

namespace GooglePlayGames.BasicApi
{
    /**
     * A delegate that encrypts/decrypts data in a byte[] buffer. Used during storage of
     * snapshots.
     *
     * @param encrypt     True to encrypt, false to decrypt
     * @param data        The data to encrypt/decrypt
     * @return the encrypted/decrypted buffer
     */
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}

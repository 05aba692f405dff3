# Fills the empty DB.mdb placeholder beside it: an Access 2000 file with the password that
# CDB.PathDB gives, made by the statements of DB.sql. LorroRix.csproj runs it on Windows with the
# 32-bit PowerShell, since the Jet provider is 32-bit only.
$mdb = Join-Path $PSScriptRoot 'DB.mdb'
if ((Get-Item $mdb).Length -gt 0) { exit }
Remove-Item $mdb
$catalog = New-Object -ComObject ADOX.Catalog
[void]$catalog.Create("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=$mdb;Jet OLEDB:Engine Type=5;Jet OLEDB:Database Password=NOTE123")
$conn = $catalog.ActiveConnection
$sql = (Get-Content (Join-Path $PSScriptRoot 'DB.sql') | Where-Object { $_ -notmatch '^--' }) -join ' '
foreach ($statement in $sql.Split(';')) {
    if ($statement.Trim()) { [void]$conn.Execute($statement) }
}
$conn.Close()
